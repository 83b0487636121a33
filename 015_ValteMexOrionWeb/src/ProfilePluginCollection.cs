using System;
using System.Collections;
using System.Collections.Generic;
using ValteMex.Logging;

namespace ValteMex.Orion.Web
{
    /// <summary>
	/// Collection of profile plugins.  Supports indexing by ModuleID.
	/// </summary>
	public class ProfilePluginCollection : IEnumerable<IProfilePlugin>
	{
        /// <summary>
        /// Keyed by ModuleID with ordinal, case-sensitive string comparison; a second plugin with
        /// the same ModuleID is rejected by Add.
        /// </summary>
        private Dictionary<string, IProfilePlugin> _collection = new Dictionary<string, IProfilePlugin>();
        private static readonly Log myLog = new Log();

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="inputList">List of plugins</param>
        public ProfilePluginCollection(IList inputList)
        {
            IProfilePlugin plugin;
            foreach (object o in inputList)
            {
                // Items that are not IProfilePlugin, share a ModuleID already added, or have a
                // null ModuleID are logged and skipped, so the constructor never fails on bad
                // input.
                try
                {
                    plugin = (IProfilePlugin)o;
                    _collection.Add(plugin.ModuleID, plugin);
                }
                catch (Exception ee)
                {
                    myLog.DebugFormat("Failure adding object \"{0}\" to ProfilePluginCollection: {1}", o, ee);
                }
            }
        }

		/// <summary>
		/// Access a profile plugin by its ModuleID name.
		/// </summary>
		public IProfilePlugin this[string name]
		{
            // Throws KeyNotFoundException for an unknown name rather than returning null.
            get { return _collection[name]; }
		}

        // to implement IEnumerable to enable foreach
        IEnumerator<IProfilePlugin> IEnumerable<IProfilePlugin>.GetEnumerator()
        {
            // Enumeration order is the dictionary's value order, which is not guaranteed to match
            // the input list order.
            return _collection.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<IProfilePlugin>)this).GetEnumerator();
        }
	}
}
