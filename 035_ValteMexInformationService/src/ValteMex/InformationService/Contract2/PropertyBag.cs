using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.InformationService.Contract2
{
    /// <summary>
    /// Named values sent to the information service (query parameters, indication properties).
    /// </summary>
    [CollectionDataContract(Namespace = "http://schemas.valtemex.com/2007/08/informationservice")]
    public class PropertyBag : Dictionary<string, object>
    {
    }
}
