using ValteMex.Orion.Web.DAL;

namespace ValteMex.Orion.Web.UI
{
    /// <summary>
    /// Interface for Page/UserControl which can be related to a NetObject
    /// </summary>
    public interface INetObjectProvider
    {
        NetObject NetObject { get; }
    }
}
