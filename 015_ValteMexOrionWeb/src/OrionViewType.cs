/*
 * Describes one view type: its name, owning module, user property, page path, description,
 * friendly name, the NetObject type it requires, and an optional resource host. Values are set
 * only through the internal constructors and are then exposed through getters. No constructor
 * argument is checked, so nulls are stored as given. SupportedInterfaces starts empty, and its
 * getter returns the live list, so interfaces are added through that list rather than through a
 * constructor.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Web
{
    internal class OrionViewType
    {
        private string _viewType;
        /// <summary>
        /// The host defaults to empty so that the seven-argument constructor gives the Orion-host
        /// case described on ResourceHost.
        /// </summary>
        private string _resourceHost = string.Empty;
        private string _moduleID;
        private string _userProp;
        private string _pagePath;
        private string _description;
        private string _friendlyName;
        private System.Type _netObjectType;
        private IList<System.Type> _supportedInterfaces = new List<System.Type>();

        public string ViewType
        {
            get { return _viewType; }
        }
        /// <summary>
        /// Host of the resource page.
        /// If Null or String.Empty resource will run in Orion host
        /// </summary>
        public string ResourceHost
        {
            get { return _resourceHost; }
        }
        public string UserProperty
        {
            get { return _userProp; }
        }
        public string ModuleID
        {
            get { return _moduleID; }
        }
        public string PagePath
        {
            get { return _pagePath; }
        }
        public string Description
        {
            get { return _description; }
        }
        public string FriendlyName
        {
            get { return _friendlyName; }
        }
        public System.Type NetObjectType
        {
            get { return _netObjectType; }
        }
        /// <summary>
        /// Interfaces that needs to be defined on resource
        /// </summary>
        public IList<System.Type> SupportedInterfaces
        {
            get { return _supportedInterfaces; }
        }
        // A view type must have all parameters set up
        private OrionViewType()
        {
        }

        internal OrionViewType(string viewType, string moduleID, string userProp, string pagePath, string description, string friendlyName, System.Type requiredNetObjectType)
        {
            _viewType = viewType;
            _moduleID = moduleID;
            _userProp = userProp;
            _pagePath = pagePath;
            _description = description;
            _friendlyName = friendlyName;
            _netObjectType = requiredNetObjectType;
        }

        /// <summary>
        /// This constructor chains to the seven-argument one and then overwrites the empty default
        /// host. A null argument still means the Orion host.
        /// </summary>
        internal OrionViewType(string viewType, string moduleID, string userProp, string pagePath, string description, string friendlyName, System.Type requiredNetObjectType, string resourceHost)
            : this(viewType, moduleID, userProp, pagePath, description, friendlyName, requiredNetObjectType)
        {
            _resourceHost = resourceHost;
        }

    }
}
