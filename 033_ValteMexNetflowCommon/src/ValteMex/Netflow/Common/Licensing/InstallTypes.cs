namespace ValteMex.Netflow.Common.Licensing
{
    /// <summary>
    /// What kind of installation a program runs on.
    /// </summary>
    public enum InstallTypes
    {
        /// <summary>The main Orion server.</summary>
        Orion,
        /// <summary>An additional engine whose licence comes from the main server.</summary>
        LicenceReceiver,
        NPM,
        SAM,
        MainEngine = Orion
    }
}
