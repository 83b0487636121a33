// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): named elements of the service configuration.
namespace ValteMex.InformationService.Addons
{
    public interface ISchemaElementLookup<T>
    {
        bool TryGetElement(string name, out T element);
    }
}
