// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): a provider's description of a data type.
namespace ValteMex.Data.Utility
{
    public class TypeInformation
    {
    }
}
