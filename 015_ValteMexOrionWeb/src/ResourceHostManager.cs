/*
 * Chooses which ResourceHostControl type should host a given resource and creates an instance of
 * it. Initialize scans the assemblies loaded at that moment and caches every type assignable to
 * ResourceHostControl. It must run before the interface-based lookup, and assemblies loaded later
 * are not seen until it runs again. A view type can name a host type directly. Otherwise, or on
 * any failure, the choice falls back to matching the resource's required interfaces.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ValteMex.Orion.Web.UI;
using ValteMex.Logging;

namespace ValteMex.Orion.Web
{
	public static class ResourceHostManager
	{
        private static readonly Log myLog = new Log();

		private static readonly List<Type> _types = new List<Type>();

		internal static void Initialize()
		{
			// Clearing first means a repeated call rebuilds the list instead of appending
			// duplicates. The base type itself is included because IsAssignableFrom holds for a
			// type and itself.
			_types.Clear();
			var hostType = typeof(ResourceHostControl);
			foreach (Assembly loadedAssembly in AppDomain.CurrentDomain.GetAssemblies())
			{
                
				try
				{
                    foreach (Type type in loadedAssembly.GetTypes())
					{
						if (hostType.IsAssignableFrom(type))
							_types.Add(type);
					}
                }
                catch (ReflectionTypeLoadException rtlEx)
                {
                    // If GetTypes fails on an assembly, that assembly is skipped with a warning,
                    // and none of its host types are cached.
                    myLog.WarnFormat("Error processing assembly {0}. {1}", loadedAssembly, rtlEx);
				}
			}
		}

		public static ResourceHostControl GetSupportingControl(IResource resource, string viewType)
		{
            var hostValue = ViewManager.GetResourceHostByViewType(viewType);
		    if (string.IsNullOrEmpty(hostValue))
                return GetSupportingControl(resource);

		    try
		    {
                // Type.GetType returns null for a name it cannot find, and CreateInstance then
                // throws. The catch below turns that, or any constructor failure, into the
                // interface-based fallback.
                var hostType = Type.GetType(hostValue);
		        if (Activator.CreateInstance(hostType) is ResourceHostControl)
		            return (ResourceHostControl)Activator.CreateInstance(hostType);

		        return GetSupportingControl(resource);
		    }
		    catch (Exception)
		    {
		        return GetSupportingControl(resource);
		    }
		}

		public static ResourceHostControl GetSupportingControl(IResource resource)
		{
			Type bestMatch = null;
			List<Type> preselection = new List<Type>(resource.RequiredInterfaces);
			// A resource with no required interfaces gets the plain base host.
			if (preselection.Count == 0)
			{
				bestMatch = typeof(ResourceHostControl);
			}
			else
			{
				// A candidate must implement every required interface.
				List<Type> found = _types.FindAll(delegate(Type t)
				{
					bool match = true;
					foreach (Type requiredInterface in resource.RequiredInterfaces)
					{
						if (!requiredInterface.IsAssignableFrom(t))
						{
							match = false;
							break;
						}
					}
					return match;
				});

				// Among the candidates, the one implementing the fewest interfaces wins, and a tie
				// keeps the earlier one in scan order. For example, if hosts with 3 and 5
				// interfaces both match, the host with 3 is created.
				foreach (Type found1 in found)
				{
					if (bestMatch == null || found1.GetInterfaces().Length < bestMatch.GetInterfaces().Length)
					{
						bestMatch = found1;
					}
				}
			}

			// When no candidate matches, an exception is thrown rather than a null being returned.
			if (null == bestMatch)
				throw new ArgumentException("No resource host control found that supports the given resource.");

			return (ResourceHostControl)Activator.CreateInstance(bestMatch);
		}
	}
}
