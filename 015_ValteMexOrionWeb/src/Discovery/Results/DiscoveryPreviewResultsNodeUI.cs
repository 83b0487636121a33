/*
 * Holds one discovered node's preview row as a case-insensitive dictionary of named values, so
 * callers can read any field by string key. Typed properties wrap the core keys.
 * InitializePluginProperties adds columns from every registered discovery-results plugin into the
 * same dictionary, each under the plugin's key.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Models.Discovery;

namespace ValteMex.Orion.Web.Discovery.Results
{
    [Serializable]
    public class DiscoveryPreviewResultsNodeUI
    {
        /// <summary>
        /// Every core key is seeded, so typed getters never miss a key. Values are boxed: bool for
        /// IsSelected, int for ProfileID and strings for the rest. Keys match ignoring case, so
        /// "ipaddress" and "IPAddress" are the same entry.
        /// </summary>
        private Dictionary<string, object> _properties = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase)
                                                             {
                                                                 {"IsSelected", false},
                                                                 {"IPAddress",string.Empty},
                                                                 {"Name",string.Empty},
                                                                 {"VendorIcon",string.Empty},
                                                                 {"VendorType",string.Empty},
                                                                 {"DeviceType",string.Empty},
                                                                 {"ProfileID",0}};

        public bool IsSelected
        {
            // The cast unboxes the stored value. If something other than a bool is stored under
            // this key through Properties, it throws InvalidCastException.
            get { return (bool)_properties["IsSelected"]; }
            set { _properties["IsSelected"] = value; }
        }    

        public string IpAddress
        {
            get { return _properties["IPAddress"].ToString(); }
            // Null and empty input are both stored as string.Empty, so the getter's ToString never
            // runs on null.
            set { _properties["IPAddress"] = (!string.IsNullOrEmpty(value)) ? value : string.Empty; }
        }

        public string Name
        {
            get { return _properties["Name"].ToString(); }
            set { _properties["Name"] = (!string.IsNullOrEmpty(value)) ? value : string.Empty; }
        }

        public string VendorIcon
        {
            get { return _properties["VendorIcon"].ToString(); }
            set { _properties["VendorIcon"] = (!string.IsNullOrEmpty(value)) ? value : string.Empty; }
        }

        public string VendorType
        {
            get { return _properties["VendorType"].ToString(); }
            set { _properties["VendorType"] = (!string.IsNullOrEmpty(value)) ? value : string.Empty; }
        }

        public string DeviceType
        {
            get { return _properties["DeviceType"].ToString(); }
            set { _properties["DeviceType"] = (!string.IsNullOrEmpty(value)) ? value : string.Empty; }
        }

        public int ProfileId
        {
            // The same unboxing rule applies: the stored value must be an int.
            get { return (int)_properties["ProfileID"]; }
            set { _properties["ProfileID"] = value; }
        }
        
        /// <summary>
        /// Returns the live dictionary rather than a copy, so changes made through it affect the
        /// typed properties too.
        /// </summary>
        public Dictionary<string, object> Properties
        {
            get
            {
                return _properties;
            }
        }

        /// <summary>
        /// Each plugin's DiscoveredObjectNames result is stored under that plugin's key. A plugin
        /// key equal to a core key, ignoring case, overwrites the core value. Calling this again
        /// replaces earlier plugin values.
        /// </summary>
        public void InitializePluginProperties(DiscoveryResultBase coreDiscoveryPluginResult, int nodeId)
        {
            foreach (KeyValuePair<string, IDiscoveryPreviewResultsPlugin> plugin in DiscoveryPreviewResultsPluginManager.Instance.GetDiscoveryResultsPlugins())
            {
                _properties[plugin.Key] = plugin.Value.DiscoveredObjectNames(coreDiscoveryPluginResult, nodeId);
            }
        }

        public object this[string field]
        {
            // An unknown field name throws KeyNotFoundException rather than returning null.
            get { return _properties[field]; }
        }
    }
}
