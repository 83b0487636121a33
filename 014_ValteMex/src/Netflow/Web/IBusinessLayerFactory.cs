/*
 * Abstracts creation of INTABusinessLayerService instances; two overloads take a throwOnError
 * flag.
 */
using ValteMex.Netflow.Contracts;
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Web
{
    public interface IBusinessLayerFactory
    {
        INTABusinessLayerService CreateLayer(bool throwOnError);
        INTABusinessLayerService Create();
        INTABusinessLayerService Create(bool throwOnError);
    }
}
