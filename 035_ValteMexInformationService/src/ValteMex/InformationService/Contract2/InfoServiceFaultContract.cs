using System.Runtime.Serialization;

namespace ValteMex.InformationService.Contract2
{
    /// <summary>
    /// The fault the information service returns when a query or verb fails.
    /// </summary>
    [DataContract(Namespace = "http://schemas.valtemex.com/2007/08/informationservice")]
    public class InfoServiceFaultContract
    {
        [DataMember]
        public string Message { get; set; }
    }
}
