namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// Gives the data-access object registered for an interface.
    /// </summary>
    public interface IDALProvider
    {
        T GetDAL<T>();
    }
}
