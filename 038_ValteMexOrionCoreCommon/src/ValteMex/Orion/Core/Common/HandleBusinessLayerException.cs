namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Receives the exception of a failed business layer call.
    /// </summary>
    public delegate void HandleBusinessLayerException(System.Exception ex);
}
