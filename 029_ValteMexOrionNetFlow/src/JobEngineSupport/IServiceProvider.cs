/*
 * A generic service lookup, plus an initialization hook that receives such a lookup.
 */
namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
    public interface IServiceInitialization
    {
        void Initialize(IServiceProvider serviceProvider);
    }

    public interface IServiceProvider
    {
        T GetService<T>();
    }
}
