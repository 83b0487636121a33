/*
 * Declares the three WCF operations of the information service; when one fails, it comes back as a
 * fault carrying an InfoServiceFaultContract.
 */
using System.Data;
using System.ServiceModel;
using System.Xml;

namespace ValteMex.InformationService.Contract2
{
    /// <summary>
    /// The information service's query contract: a SWQL statement in, its result rows out.
    /// </summary>
    [ServiceContract(Name = "InformationService", Namespace = "http://schemas.valtemex.com/2007/08/informationservice")]
    public interface IInformationService
    {
        [OperationContract]
        [FaultContract(typeof(InfoServiceFaultContract))]
        DataTable Query(string query);

        /// <summary>
        /// The named values in the PropertyBag travel with the query text; InfoServiceProxy.Query
        /// calls this when it is given parameters.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(InfoServiceFaultContract))]
        DataTable QueryWithParameters(string query, PropertyBag parameters);

        [OperationContract]
        [FaultContract(typeof(InfoServiceFaultContract))]
        XmlElement Invoke(string entity, string verb, XmlElement[] parameters);
    }
}
