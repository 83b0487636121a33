namespace ValteMex.Orion.Web.Properties {
    /// <summary>
    /// Strongly-typed and grouped collection class, returned by calling Settings.Default.
    /// </summary>
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
    }
}
