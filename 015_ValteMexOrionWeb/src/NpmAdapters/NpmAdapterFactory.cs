using System;
using System.Linq;

namespace ValteMex.Orion.Web.NpmAdapters
{
    /// <summary>
    /// Creates the adapters through which the website reaches NPM. The implementation comes with
    /// the NPM module: the first class of the loaded assemblies that implements the adapter
    /// interface and has a public parameterless constructor.
    /// </summary>
    public static class NpmAdapterFactory
    {
        /// <summary>
        /// Throws <see cref="InvalidOperationException"/> when no loaded module implements it.
        /// </summary>
        public static INpmCustomPollerAdapter CreateCustomPollerAdapter()
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(a =>
                {
                    try { return a.GetExportedTypes(); }
                    catch (Exception) { return new Type[0]; }
                })
                .FirstOrDefault(t => t.IsClass && !t.IsAbstract && typeof(INpmCustomPollerAdapter).IsAssignableFrom(t)
                                     && t.GetConstructor(Type.EmptyTypes) != null);
            if (type == null)
                throw new InvalidOperationException("No NPM custom poller adapter is installed");
            return (INpmCustomPollerAdapter)Activator.CreateInstance(type);
        }
    }
}
