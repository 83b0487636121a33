using System;
using System.Reflection;

namespace ValteMex.Orion.Common
{
    public static class TypeHelper
    {
        /// <summary>
        /// Finds a type by its name ("Namespace.Type, Assembly", with or without version), also among the
        /// assemblies already loaded, which Type.GetType alone does not search for plug-ins loaded from a path.
        /// </summary>
        public static Type GetType(string typeName, bool throwOnError, bool ignoreCase)
        {
            Type type = Type.GetType(typeName, false, ignoreCase);
            if (type == null)
            {
                string[] parts = typeName.Split(new[] { ',' }, 2);
                string name = parts[0].Trim();
                string assemblyName = parts.Length > 1 ? parts[1].Trim().Split(',')[0].Trim() : null;
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (assemblyName != null && !string.Equals(assembly.GetName().Name, assemblyName, StringComparison.OrdinalIgnoreCase))
                        continue;
                    type = assembly.GetType(name, false, ignoreCase);
                    if (type != null)
                        break;
                }
            }
            if (type == null && throwOnError)
                throw new TypeLoadException("Cannot load type " + typeName);
            return type;
        }
    }
}
