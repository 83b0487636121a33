/*
 * Keeps a process-wide registry of net object types, keyed both by id prefix and by .NET type,
 * which InitializeModule fills from each module's XML configuration. Create takes an id such as
 * PREFIX:rest and looks up the prefix. It then builds the object through its registered
 * single-string constructor, stamps the id, checks the current account limitations and caches the
 * result for the rest of the request. The other lookups read the same two dictionaries to map
 * between prefixes, types, view types, friendly names, SWIS types, primary keys and tip pages. A
 * type must have been registered by InitializeModule before any of these calls can find it. Tip
 * pages can be overridden for a single request through HttpContext items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ValteMex.Logging;
using ValteMex.Orion.Core.BusinessLayer;
using ValteMex.Orion.Core.Strings;
using ValteMex.Orion.Web.DAL;
using ValteMex.Orion.Web.Helpers;

namespace ValteMex.Orion.Web
{
    public static partial class NetObjectFactory
    {
        private static Log myLog = new Log();
        /// <summary>
        /// Registration record for one net object type. It holds the type's configuration
        /// attributes plus the reflected constructor and static methods used to build and list
        /// instances.
        /// </summary>
        struct NetObjectInfo
        {
            public string moduleName;
            public string viewType;
            public string friendlyName;
            public Type netObjectType;
            public ConstructorInfo constructor;
            public MethodInfo getAllObjectsMethod;
            public MethodInfo getPreviewObjectMethod;
            public string tipPage;
            public string nodeTipExtensionControl;
            public string swisType;
            public string primaryKey;
        }

        /// <summary>
        /// Maps each prefix, exactly as written in the configuration, to its record. The first
        /// module to register a prefix keeps it.
        /// </summary>
        private static Dictionary<string, NetObjectInfo> _prefixToNetObjectInfo = new Dictionary<string, NetObjectInfo>();
        /// <summary>
        /// Maps each type to its record. If one type is registered under several prefixes, the last
        /// registration wins here.
        /// </summary>
        private static Dictionary<Type, NetObjectInfo> _typeToNetObjectInfo = new Dictionary<Type, NetObjectInfo>();

        const string ATTRIBUTE_PRIMARYKEY = "primaryKey";
        const string GET_ALL_OBJECTS_METHOD_NAME = "GetAllObjects";
        const string GET_PREVIEW_OBJECT_METHOD_NAME = "GetPreviewObject";
        /// <summary>
        /// Key under which ChangeNetObjectTipMap stores a per-request copy of the prefix registry
        /// in HttpContext items.
        /// </summary>
        const string TempTipMapKey = "TempTipMapKey";

        public static NetObject Create(string netObjectId)
        {
            return Create(netObjectId, false);
        }

        /// <summary>
        /// Results are cached per request under the full id, kept apart by the ignoreLimitation
        /// value so each kind of call gets its own entry.
        /// </summary>
        public static NetObject Create(string netObjectId, bool ignoreLimitation)
        {
            // For example, id N:5 is cached under NetObject:NoLimit:N:5 when ignoreLimitation is
            // true and under NetObject:N:5 when it is false.
            return RequestCache.Get("NetObject:" + (ignoreLimitation ? "NoLimit:" : string.Empty) + netObjectId, () => CreateInternal(netObjectId, ignoreLimitation));
        }

        private static NetObject CreateInternal(string netObjectId)
        {
            return CreateInternal(netObjectId, false);
        }

        private static NetObject CreateInternal(string netObjectId, bool ignoreLimitation)
        {
            NetObjectInfo info = GetInfoForNetObject(netObjectId);
            object netObj = null;

            try
            {
                // The constructor receives the full id, not just the part after the prefix, so
                // each type parses its own id. Registration guarantees the constructor is
                // non-null.
                netObj = info.constructor.Invoke(new object[] { netObjectId });
            }
            catch (TargetInvocationException ex)
            {
                // Reflection wraps constructor exceptions in TargetInvocationException. An inner
                // IndexOutOfRangeException is rethrown on its own so callers can catch it
                // directly; any other exception propagates still wrapped.
                IndexOutOfRangeException indexOutOfRangeException = ex.InnerException as IndexOutOfRangeException;
                if (indexOutOfRangeException != null)
                {
                    throw indexOutOfRangeException;
                }

                throw;
            }

            NetObject netObject = (NetObject)netObj;
            // The id is set after construction so the object carries exactly the requested string
            // before the limitation check reads it.
            netObject.NetObjectID = netObjectId;
            // When ignoreLimitation is false, an object outside the current account's limitations
            // raises AccountLimitationException instead of being returned.
            if (!ignoreLimitation && !Limitation.CheckCurrentLimitations(netObject))
            {
                throw new AccountLimitationException(string.Format("You are not permitted to view net object {0}.", netObject.NetObjectID));
            }

            return (NetObject)netObj;
        }

        public static string GetViewTypeForNetObject(string netObjectId)
        {
            string result = GetInfoForNetObject(netObjectId).viewType;
            return result;
        }

        public static string GetFriendlyNameForNetObjectType(Type netObjectType)
        {
            // The indexer throws KeyNotFoundException for a type that was never registered.
            string result = _typeToNetObjectInfo[netObjectType].friendlyName;
            return result;
        }

        public static string GetPrefixForNetObjectType(Type netObjectType)
        {
            // Searches the prefix map linearly. For an unregistered type the default pair comes
            // back, and its Key is null.
            var netObjectInfo = NetObjectFactory._prefixToNetObjectInfo.FirstOrDefault(x => x.Value.netObjectType == netObjectType);
            return netObjectInfo.Key;
        }

        public static IEnumerable<NetObject> GetAllObjects(Type netObjectType)
        {
            if (_typeToNetObjectInfo.ContainsKey(netObjectType))
            {
                NetObjectInfo info = _typeToNetObjectInfo[netObjectType];
                // The static GetAllObjects result is cast to IEnumerable<NetObject> and copied
                // into a list, then Limitation.Filter trims it to what the current account may
                // see. Unregistered types yield null rather than an empty sequence.
                List<NetObject> result = new List<NetObject>((IEnumerable<NetObject>)info.getAllObjectsMethod.Invoke(null, null));
                return Limitation.Filter(result);
            }
            else
            {
                return null;
            }
        }

        public static string GetNetObjectPrefixBySWISType(string swisType)
        {
            if (string.IsNullOrEmpty(swisType))
                return null;
            foreach (KeyValuePair<string, NetObjectInfo> kvp in _prefixToNetObjectInfo)
            {
                // Matching is case-insensitive. If several prefixes share a SWIS type, the first
                // match in dictionary enumeration order wins.
                if (kvp.Value.swisType.Equals(swisType, StringComparison.OrdinalIgnoreCase))
                    return kvp.Key;
            }
            return null;
        }

        public static string GetPrimaryKeyForSWISType(string swisType)
        {
            if (string.IsNullOrEmpty(swisType))
                return string.Empty;

            // Only records with both a SWIS type and a primary key are considered. A matching type
            // without a configured primary key therefore yields an empty string, the same as no
            // match.
            string prefix = _prefixToNetObjectInfo.Values
                .Where<NetObjectInfo>(item => !string.IsNullOrEmpty(item.swisType) && !string.IsNullOrEmpty(item.primaryKey))
                .Where<NetObjectInfo>(item => item.swisType.Equals(swisType, StringComparison.OrdinalIgnoreCase))
                .Select(item => item.primaryKey)
                .FirstOrDefault();
            return prefix ?? string.Empty;
        }

        public static string GetSWISTypeByNetObject(string netObject)
        {
            return GetInfoForNetObject(netObject).swisType;
        }

        public static string GetDetailsViewNameBySWISType(string swisType)
        {
            if (string.IsNullOrEmpty(swisType))
                return null;

            foreach (KeyValuePair<string, NetObjectInfo> kvp in _prefixToNetObjectInfo)
            {
                // Uses the same case-insensitive first-match search as
                // GetNetObjectPrefixBySWISType, but returns the record's view type.
                if (kvp.Value.swisType.Equals(swisType, StringComparison.OrdinalIgnoreCase))
                    return kvp.Value.viewType;
            }
            return null;
        }

        public static NetObject GetPreviewObjectByType(Type netObjectType, Limitation viewLim)
        {
            if (_typeToNetObjectInfo.ContainsKey(netObjectType))
            {
                NetObjectInfo info = _typeToNetObjectInfo[netObjectType];
                // GetPreviewObject is optional at registration, so a registered type without it
                // also yields null.
                if (null != info.getPreviewObjectMethod)
                {
                    return (NetObject)info.getPreviewObjectMethod.Invoke(null, new object[] { viewLim });
                }
            }
            return null;
        }

        public static Dictionary<string, string> GetNetObjectTipMap()
        {
            var tipMap = new Dictionary<string, string>();
            // Needs an active HTTP request. If ChangeNetObjectTipMap has stored an override for
            // this request, that copy is read instead of the static registry.
            var ni = System.Web.HttpContext.Current.Items.Contains(TempTipMapKey)
                ? System.Web.HttpContext.Current.Items[TempTipMapKey] as Dictionary<string, NetObjectInfo>
                : _prefixToNetObjectInfo;

            foreach (var kvp in ni)
            {
                tipMap[kvp.Key] = kvp.Value.tipPage;
            }
            return tipMap;
        }

        public static void ChangeNetObjectTipMap(Dictionary<string, string> newTipMap)
        {
            // The static registry is copied and only the copy is changed. The override therefore
            // affects just the current request, and the shared dictionaries stay as configured.
            var newNetObjectInfo = new Dictionary<string, NetObjectInfo>(_prefixToNetObjectInfo);
            foreach (var kvp in newTipMap)
            {
                // Each listed prefix gets a fresh record carrying only its tip page, which
                // replaces any existing record in the copy. GetNetObjectTipMap reads only tipPage
                // from these records.
                newNetObjectInfo[kvp.Key] = new NetObjectInfo() { tipPage = kvp.Value };
            }
            System.Web.HttpContext.Current.Items[TempTipMapKey] = newNetObjectInfo;
        }

        public static List<string> GetNodeTipExtensionControls()
        {
            return _prefixToNetObjectInfo.Values
                .Select(t => t.nodeTipExtensionControl)
                .Where(s => !string.IsNullOrEmpty(s))
                .ToList();
        }

        private static NetObjectInfo GetInfoForNetObject(string netObjectId)
        {
            // Only the text before the first colon is the prefix: N:12 gives N. An id with no
            // colon is used whole as the prefix.
            string[] parts = netObjectId.Split(':');
            string prefix = parts[0];

            NetObjectInfo info;
            // The prefix is upper-cased before lookup, but registration stores it as written. Only
            // prefixes configured in upper case can therefore be found here.
            if (_prefixToNetObjectInfo.TryGetValue(prefix.ToUpperInvariant(), out info))
            {
                return info;
            }

            // An unregistered prefix raises NetObjectFactoryException with a message naming that
            // prefix.
            throw new NetObjectFactoryException(() => string.Format(Resources.Net_Object_Unknown_Prefix_PCE, prefix));
        }

        internal static void InitializeModule(string moduleName, System.Xml.XmlDocument doc)
        {
            try
            {
                // Expects netObject elements under configuration/netObjectTypes. A document
                // without that node only logs a debug message.
                System.Xml.XmlNode node = doc.SelectSingleNode("configuration/netObjectTypes");
                if (node != null)
                {
                    foreach (System.Xml.XmlNode child in node.SelectNodes("netObject"))
                    {
                        // Each element is parsed inside its own try, so a bad entry is logged and
                        // skipped without stopping the rest of the module.
                        try
                        {
                            // type, prefix, viewType and friendlyName are required. If one is
                            // missing, the attribute lookup returns null, the Value access throws,
                            // and the per-element catch logs it.
                            string type = child.Attributes["type"].Value;
                            string prefix = child.Attributes["prefix"].Value;
                            string viewType = child.Attributes["viewType"].Value;
                            string friendlyName = child.Attributes["friendlyName"].Value;
                            string swisType = string.Empty;
                            string primaryKey = string.Empty;

                            if (child.Attributes["swisType"] != null)
                                swisType = child.Attributes["swisType"].Value;

                            if (child.Attributes[ATTRIBUTE_PRIMARYKEY] != null)
                                primaryKey = child.Attributes[ATTRIBUTE_PRIMARYKEY].Value;

                            myLog.InfoFormat("Found net object type \"{0}\" with prefix \"{1}\" and view type \"{2}\".", type, prefix, viewType);

                            // If an earlier module already registered this prefix, that
                            // registration is kept and the new definition is only logged as a
                            // duplicate.
                            if (!_prefixToNetObjectInfo.ContainsKey(prefix))
                            {
                                NetObjectInfo info = new NetObjectInfo();
                                info.moduleName = moduleName;
                                info.viewType = viewType;
                                // An unresolvable type name leaves netObjectType null. The first
                                // member access on it then throws, and the element is logged as a
                                // parse failure.
                                info.netObjectType = System.Type.GetType(type);
                                info.friendlyName = friendlyName;

                                // get SWIS Type by Net object type mapper
                                if (string.IsNullOrEmpty(swisType))
                                    swisType = NetObjectTypeToSWISEntityMapper.GetSWISEntity(info.netObjectType.FullName);
                                info.swisType = swisType;
                                info.primaryKey = primaryKey;

                                if (child.Attributes["tipPage"] != null)
                                {
                                    info.tipPage = child.Attributes["tipPage"].Value;
                                }
                                
                                if (child.Attributes["nodeTipExtensionControl"] != null)
                                {
                                    info.nodeTipExtensionControl = child.Attributes["nodeTipExtensionControl"].Value;
                                }

                                // GetConstructor here finds only public instance constructors
                                // taking one string. GetPreviewObject is looked up only with a
                                // single Limitation parameter and may be absent.
                                info.constructor = info.netObjectType.GetConstructor(new System.Type[] { typeof(string) });
                                info.getAllObjectsMethod = info.netObjectType.GetMethod(GET_ALL_OBJECTS_METHOD_NAME, BindingFlags.Public | BindingFlags.Static);
                                info.getPreviewObjectMethod = info.netObjectType.GetMethod(GET_PREVIEW_OBJECT_METHOD_NAME, BindingFlags.Public | BindingFlags.Static, 
                                    null, new Type[] { typeof(Limitation) }, null);

                                // A type lacking the string constructor or GetAllObjects is logged
                                // as a warning and left out of both maps. Create and GetAllObjects
                                // therefore never meet a null constructor or method.
                                if (info.constructor == null)
                                {
                                    myLog.WarnFormat("Net object type \"{0}\" with prefix \"{1}\" defined in module \"{2}\" does not have a constructor that takes a single string.", info.netObjectType.Name, prefix, moduleName);
                                }
                                else if (info.getAllObjectsMethod == null)
                                {
                                    myLog.WarnFormat("Net object type \"{0}\" with prefix \"{1}\" defined in module \"{2}\" does not have a static method called 'GetAllObjects'.", info.netObjectType.Name, prefix, moduleName);
                                }
                                else
                                {
                                    // This is the only place records enter the static maps, and
                                    // both maps are written together.
                                    _prefixToNetObjectInfo[prefix] = info;
                                    _typeToNetObjectInfo[info.netObjectType] = info;
                                }
                            }
                            else
                            {
                                myLog.WarnFormat("Ignoring duplicate net object type \"{0}\" defined in module \"{1}\", originally defined in module \"{2}\"",
                                    prefix, moduleName, _prefixToNetObjectInfo[prefix].moduleName);
                            }
                        }
                        catch (Exception ex)
                        {
                            myLog.ErrorFormat("Problem parsing net object type specification.\n\tType Specification: {0}\n\tError: {1}", child.OuterXml, ex);
                        }
                    }
                }
                else
                {
                    myLog.DebugFormat("No view types found for module {0}.", moduleName);
                }
            }
            catch (Exception ex)
            {
                // Any failure outside the per-element handling, such as an XPath error on the
                // document, is logged as a warning instead of reaching the caller.
                myLog.WarnFormat("Failure locating viewTypes for for module {0}: {1}", moduleName, ex);
            }
        }
    }
}
