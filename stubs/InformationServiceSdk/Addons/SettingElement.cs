// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): a provider setting from the service configuration.
namespace ValteMex.InformationService.Addons
{
    public class SettingElement
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
