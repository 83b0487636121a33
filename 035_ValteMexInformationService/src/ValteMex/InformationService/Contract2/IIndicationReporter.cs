using System.ServiceModel;

namespace ValteMex.InformationService.Contract2
{
    /// <summary>
    /// The information service's contract for publishing indications (events that subscribers of
    /// the service receive).
    /// </summary>
    [ServiceContract(Name = "IndicationReporter", Namespace = "http://schemas.valtemex.com/2007/08/informationservice")]
    public interface IIndicationReporter
    {
        [OperationContract]
        void ReportIndication(string indicationType, PropertyBag indicationProperties, PropertyBag sourceInstanceProperties);
    }
}
