/*
 * Translates between three naming schemes through static lookup tables: net object type names to
 * SWIS entity names, entity names to short net object prefixes, and entity names to their ID
 * column. Type and prefix lookups are plain reads of fixed dictionaries that return an empty
 * string on a miss. ID column lookups go first through a lock-guarded cache, then
 * NetObjectFactory's primary-key answer, then a built-in default table, and cache whichever source
 * answers. All state is static, so every caller in the process shares the cache.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Web.Helpers
{
    /// <remarks>
    /// These methods are static for performance when used in a repeatable context,
    /// as is the case here.  Rather than manage the Dictionary instance, we handle
    /// it transparently and also preload the SWIS v2 entities that we often use.
    /// </remarks>
    public class NetObjectTypeToSWISEntityMapper
    {
        /// <summary>
        /// Guards only the ID column cache. The other dictionaries are read without it, and the
        /// shown code never writes them after their static initialization.
        /// </summary>
        private static readonly object _lock = new object();

        /// <remarks>
        /// The keys defined in the initalization of _netObjectToSWISMapper cannot be
        /// null.
        /// </remarks>
        private static readonly Dictionary<string, string> _netObjectToSWISMapper = new Dictionary<string, string>()
                                                                       {
                                                                           {
                                                                               "ValteMex.APM.Web.ApmApplication",
                                                                               "Orion.APM.Application"
                                                                               },
                                                                           {
                                                                               "ValteMex.APM.Web.ApmMonitor",
                                                                               "Orion.APM.Component"
                                                                               },
                                                                           {
                                                                               "ValteMex.Orion.NPM.Web.Node",
                                                                               "Orion.Nodes"
                                                                               },
                                                                           {
                                                                               "ValteMex.Orion.NPM.Web.Volume",
                                                                               "Orion.Volumes"
                                                                               },
                                                                           {
                                                                               "ValteMex.Orion.Web.Containers.Container",
                                                                               "Orion.Groups"
                                                                               },
                                                                           {
                                                                               "ValteMex.Orion.Web.Containers.GroupMember",
                                                                               "Orion.ContainerMembers"
                                                                               },
                                                                           {
                                                                               "ValteMex.Orion.NPM.Web.Interface",
                                                                               "Orion.NPM.Interfaces"
                                                                               },
                                                                           {
                                                                               // UCS Blade chassis is in this mapping list because it is a child netobject type (combination of multiple managed objects)
                                                                               "ValteMex.NPM.Web.UCSChassis",
                                                                               "Orion.NPM.UCSChassis"
                                                                               }
                                                                       };

        /// <summary>
        /// Maps entity names to net object prefixes. Short names such as "Applications",
        /// "Components" and "Interfaces" share the prefix of their full names, so "Interfaces" and
        /// "Orion.NPM.Interfaces" both give "I". Every entity name the first table produces has an
        /// entry here, so any mapped type chains to a non-empty prefix:
        /// "ValteMex.Orion.Web.Containers.Container" gives "Orion.Groups", which gives "C".
        /// </summary>
        private static readonly Dictionary<string, string> _SWISEntityToObjectPrefixMapper = new Dictionary<string, string>()
                                                                       {
                                                                           {
                                                                               "Orion.APM.Application",
                                                                               "AA"
                                                                           },
                                                                           {
                                                                               "Applications",
                                                                               "AA"
                                                                           },
                                                                           {
                                                                               "Orion.APM.Component",
                                                                               "AM"
                                                                           },
                                                                           {
                                                                               "Components",
                                                                               "AM"
                                                                           },
                                                                           {
                                                                               "Orion.ContainerMembers",
                                                                               "GM"
                                                                           },
                                                                           {
                                                                               "Orion.Nodes",
                                                                               "N"
                                                                           },
                                                                           {
                                                                               "Orion.Volumes",
                                                                               "V"
                                                                           },
                                                                           {
                                                                               "Orion.Groups",
                                                                               "C"
                                                                           },
                                                                           {
                                                                               "Orion.NPM.Interfaces",
                                                                               "I"
                                                                           },
                                                                           {
                                                                               "Interfaces",
                                                                               "I"
                                                                           }, 
																		   {
																			   "Orion.NPM.UCSChassis",
																			   "NCH"
																		   }
																	};

		/// <summary>
		/// Fallback ID column names, read only when the metadata lookup returns null or empty.
		/// Orion.Nodes, Orion.Volumes, Orion.Groups, Orion.ContainerMembers and
		/// Orion.NPM.UCSChassis have no entry here, so their ID column depends wholly on
		/// NetObjectFactory. The IpSla and SEUM entities appear only in this table.
		/// </summary>
		private static Dictionary<string, string> _swisEntityToIdColumnDefMapper = new Dictionary<string, string>()
                                                                       {
                                                                           {
                                                                               "Orion.APM.Application",
                                                                               "ApplicationID"
                                                                               },
                                                                           {
                                                                               "Orion.APM.Component",
                                                                               "ComponentID"
                                                                               },
                                                                           {
                                                                               "Orion.NPM.Interfaces",
                                                                               "InterfaceID"
                                                                               },
                                                                           {
                                                                               "Orion.IpSla.Operations",
                                                                               "OperationInstanceID"
                                                                               },
                                                                              {
                                                                               "Orion.SEUM.Transactions",
                                                                               "TransactionId"
                                                                               },
                                                                               {
                                                                               "Orion.SEUM.TransactionSteps",
                                                                               "TransactionStepId"
                                                                               }
                                                                       };

		/// <summary>
		/// Cache filled lazily by GetIdColumn. Every read and every write is locked.
		/// </summary>
		private static Dictionary<string, string> _swisEntityToIdColumnMapper = new Dictionary<string, string>();

        /// <summary>
        /// Builds a fresh list of the prefix table's keys on each read, so callers can change it
        /// without touching the table. It holds 11 names, short aliases such as "Applications"
        /// included.
        /// </summary>
        public static IList<string> EntityTypes { get { return new List<string>(_SWISEntityToObjectPrefixMapper.Keys); } }

        /// <summary>
        /// Retrieves a value from the internal dictionary.
        /// </summary>
        public static string GetSWISEntity(string netObjectType)
        {
            // Lookup uses the default, case-sensitive string comparer, so the full type name must
            // match exactly: "ValteMex.Orion.NPM.Web.Node" gives "Orion.Nodes". An unknown type
            // yields string.Empty, and a null argument makes ContainsKey throw
            // ArgumentNullException.
            if (_netObjectToSWISMapper.ContainsKey(netObjectType))
            {
                return _netObjectToSWISMapper[netObjectType];
            }

            return string.Empty;
        }

        /// <summary>
        /// Takes an entity name, not a net object type; pass the result of GetSWISEntity when
        /// starting from a type.
        /// </summary>
        public static string GetNetObjectPrefix(string entity)
        {
            // Same pattern as GetSWISEntity: exact, case-sensitive match, string.Empty for an
            // unknown entity and ArgumentNullException for null. For example, "Orion.Nodes" gives
            // "N".
            if (_SWISEntityToObjectPrefixMapper.ContainsKey(entity))
            {
                return _SWISEntityToObjectPrefixMapper[entity];
            }

            return string.Empty;
        }

		/// <summary>
		/// Fails loudly: an entity that no source knows raises IndexOutOfRangeException rather than
		/// returning an empty string.
		/// </summary>
		public static string GetIdColumn(string entity)
		{
			return GetIdColumn(entity, true);
		}

        /// <summary>
        /// Either source's answer is cached, so later calls for the same entity skip the metadata
        /// service. Misses are not cached, so an unknown entity reaches NetObjectFactory on every
        /// call.
        /// </summary>
        public static string GetIdColumn(string entity, bool throwExceptionOnError)
        {
			// first attempt to locate it in the cache
			lock (_lock)
			{
				// The lock covers only this check and read, and it is released before the metadata
				// call, so other threads can use the cache while that call runs.
				if (_swisEntityToIdColumnMapper.ContainsKey(entity))
				{
					return _swisEntityToIdColumnMapper[entity];
				}
			}

			// second attempt to pull it using the metadata service
			string metaDataPrimaryKey = NetObjectFactory.GetPrimaryKeyForSWISType(entity);
			// The metadata answer wins over the default table. For Orion.APM.Application, a
			// non-empty key from NetObjectFactory is cached and returned even if it differs from
			// "ApplicationID". Null or empty counts as no answer and falls through.
			if (!string.IsNullOrEmpty(metaDataPrimaryKey))
			{
				lock (_lock)
				{
					_swisEntityToIdColumnMapper.Add(entity, metaDataPrimaryKey);
				}

				// success -- don't proceed any further
				return metaDataPrimaryKey;
			}

			// third attempt to pull it using the cached list
			if (_swisEntityToIdColumnDefMapper.ContainsKey(entity))
			{
				// Reached only when the metadata lookup gave null or empty; e.g.
				// "Orion.SEUM.Transactions" then caches and returns "TransactionId".
				lock (_lock)
				{
					// Storing the default in the cache makes the next call for this entity return
					// at the first step without asking the metadata service.
					_swisEntityToIdColumnMapper.Add(entity, _swisEntityToIdColumnDefMapper[entity]);
				}

				// success -- don't proceed any further
				return _swisEntityToIdColumnDefMapper[entity];

			}

            // finally fail
            if (throwExceptionOnError)
            {
                // The message quotes the entity, e.g. Unknown entity type "Orion.Foo". Callers of
                // the one-argument overload always get this on a miss.
                throw new IndexOutOfRangeException(string.Format("Unknown entity type \"{0}\"", entity));
            }

            // With throwing turned off, a miss returns string.Empty, like the other two lookups.
            return string.Empty;
        }
    }
}
