namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// The collector services (FlowEngines rows) that the business layer updates.
    /// </summary>
    public interface ICollectorServicesDAL
    {
        void UpdatedCollectorService(string serverName, string port);
        void DeleteCollectorService(string serverName);
    }
}
