namespace ValteMex.Orion.Core.Common.Indications
{
    /// <summary>
    /// Publishes indications to the information service of this server.
    /// </summary>
    public static class IndicationPublisher
    {
        public static IndicationReporterProxy CreateV3()
        {
            return InformationServiceConnectionProvider.CreateReporterV3("localhost");
        }
    }
}
