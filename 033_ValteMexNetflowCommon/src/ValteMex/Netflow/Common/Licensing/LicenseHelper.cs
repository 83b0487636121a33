namespace ValteMex.Netflow.Common.Licensing
{
    public static class LicenseHelper
    {
        /// <summary>
        /// The kind of installation this program runs on; these programs install on the main Orion server.
        /// </summary>
        public static InstallTypes OrionInstallationType
        {
            get { return InstallTypes.Orion; }
        }
    }
}
