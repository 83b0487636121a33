/*
 * Holds a static, case-insensitive registry of view types read from module configuration XML, and
 * builds ViewInfo objects from ViewsDAL records using that registry. InitializeModule must run for
 * a module before its views are read, because CreateFromReader takes page path, module and
 * NetObject type from the registered entry for the record's ViewType. The read methods pass
 * ViewsDAL a delegate it calls per record and collect the results into a ViewInfoCollection.
 * Creation, cloning, update and delete go back through ViewsDAL and ResourceManager. ViewInfo
 * carries one view's identity and column layout, and ViewInfoTitleComparer orders views by title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ValteMex.Logging;
using ValteMex.Orion.Web.DAL;

namespace ValteMex.Orion.Web
{
	public class ViewManager
	{
	    private static readonly Log myLog = new Log();
        
        /// <summary>
        /// Keyed by view type name ignoring culture and case, so "Summary" and "summary" name the
        /// same type; every caller in the process shares this one dictionary.
        /// </summary>
        private static Dictionary<string, OrionViewType> _viewTypes =
            new Dictionary<string, OrionViewType>(StringComparer.InvariantCultureIgnoreCase);
        
        #region Module Initialization

		public static void InitializeModule(string moduleName, XmlDocument doc)
		{
			myLog.DebugFormat("Initializing view types for module {0}.", moduleName);
			try 
            {
                // Each type element supplies string attributes that default to empty when absent;
                // the pagePath attribute becomes the view type's page path.
                XmlNode configurationNode = doc.SelectSingleNode("configuration/viewTypes");
                if (configurationNode != null)
                {
                    XmlNodeList viewTypeNodes = configurationNode.SelectNodes("type");
                    foreach (XmlNode viewTypeNode in viewTypeNodes)
                    {
                        try
                        {
                            string viewTypeName = viewTypeNode.Attributes["name"] != null ? viewTypeNode.Attributes["name"].Value : String.Empty;
                            string viewTypeFactoryClass = viewTypeNode.Attributes["pagePath"] != null ? viewTypeNode.Attributes["pagePath"].Value : String.Empty;
                            string viewTypeUserProperty = viewTypeNode.Attributes["userProperty"] != null ? viewTypeNode.Attributes["userProperty"].Value : String.Empty;
                            string viewTypeDescription = viewTypeNode.Attributes["description"] != null ? viewTypeNode.Attributes["description"].Value : String.Empty;
                            string viewTypeFriendlyName = viewTypeNode.Attributes["friendlyName"] != null ? viewTypeNode.Attributes["friendlyName"].Value : String.Empty;
                            string viewTypeResourceHost = viewTypeNode.Attributes["resourceHost"] != null ? viewTypeNode.Attributes["resourceHost"].Value : String.Empty;
                            Type viewTypeRequiresNetObject = null;
                            // An optional requires child names the NetObject type; Type.GetType
                            // returns null for a name it cannot resolve, and the view type is then
                            // registered with a null type.
                            if (viewTypeNode.SelectSingleNode("requires") != null)
                            {
                                viewTypeRequiresNetObject = Type.GetType(viewTypeNode.SelectSingleNode("requires").Attributes["type"].Value);
                            }
                            myLog.InfoFormat("Found view type \"{0}\" with page path \"{1}\".", viewTypeName, viewTypeFactoryClass);
                            // The first module to register a name keeps it; later duplicates are
                            // only logged at debug level, so module load order decides which
                            // definition is used.
                            if (!_viewTypes.ContainsKey(viewTypeName))
                            {
                                OrionViewType orionViewType = new OrionViewType(viewTypeName, moduleName, viewTypeUserProperty, viewTypeFactoryClass, viewTypeDescription, viewTypeFriendlyName, viewTypeRequiresNetObject, viewTypeResourceHost);
                                // This runs before Add, so an unresolvable provides interface
                                // throws out of it and the Add is skipped. The per-node catch then
                                // logs the node, and that view type is not registered at all.
                                InitializeSupportedInterfaces(orionViewType, viewTypeNode);
                                _viewTypes.Add(viewTypeName, orionViewType);
                            }
                            else
                            {
                                myLog.DebugFormat(
                                    "Ignoring duplicate view type \"{0}\" defined in module \"{1}\", originally defined in module \"{2}\"",
                                    viewTypeName, moduleName, _viewTypes[viewTypeName].ModuleID);
                            }
                        }
                        catch (Exception x)
                        {
                            myLog.ErrorFormat("Problem parsing view type specification.\n\tType Specification: {0}\n\tError: {1}", viewTypeNode.OuterXml, x);
                        }
                    }
                } else {
                    myLog.DebugFormat("No view types found for module {0}.", moduleName);
                }
			} catch (Exception ex) {
				myLog.WarnFormat("Failure locating viewTypes for for module {0}: {1}", moduleName, ex);
			}
		}

        private static void InitializeSupportedInterfaces(OrionViewType orionViewType, XmlNode viewTypeNode)
        {
            foreach (XmlNode supportedNode in viewTypeNode.SelectNodes("provides"))
            {
                string typeName = supportedNode.Attributes["interface"].Value;
                // Passing true makes Type.GetType throw for an unknown name instead of returning
                // null, unlike the requires lookup.
                orionViewType.SupportedInterfaces.Add(Type.GetType(typeName, true));
                myLog.InfoFormat("View type '{0}' supports interface '{1}'", orionViewType.ViewType, typeName);
            }
        }

		#endregion // Module Initialization

		#region ViewTypes

        public static string[] GetViewTypes()
        {
            // Copies the keys into a new array, so the caller holds a snapshot that later
            // registrations do not change.
            string[] viewTypes = new string[_viewTypes.Count];
            _viewTypes.Keys.CopyTo(viewTypes, 0);
            return viewTypes;
        }

        public static bool ViewTypeExists(string viewType)
        {
            if (_viewTypes.ContainsKey(viewType))
                return true;
            return false;
        }

        public static string GetViewTypeDescription(string viewType)
        {
            if (_viewTypes.ContainsKey(viewType))
                return _viewTypes[viewType].Description;

            throw new KeyNotFoundException(
                string.Format("View type \"{0}\" does not exist.", viewType));
        }

        public static string GetFriendlyViewTypeName(string viewType)
        {
            if (_viewTypes.ContainsKey(viewType))
                return _viewTypes[viewType].FriendlyName;

            throw new KeyNotFoundException(
                string.Format("View type \"{0}\" does not exist.", viewType));
        }

        #endregion // ViewTypes

        #region Views

        public static ViewInfoCollection GetViewsByType(string viewType)
        {
            List<ViewInfo> views = new List<ViewInfo>();

            // CreateFromReader throws for a record whose ViewType is not registered; the catch
            // logs and skips that record, so one bad record does not end the read.
            ViewsDALReadDelegate viewCollectorDelegate = delegate(System.Data.IDataReader reader)
            {
                try
                {
                    views.Add(CreateFromReader(reader));
                }
                catch (Exception ex)
                {
                    myLog.ErrorFormat("Failure creating ViewInfo from IDataReader: {0}", ex);
                }
            };

            ViewsDAL.GetRecordsByViewType(viewType, viewCollectorDelegate);

            return new ViewInfoCollection(views);

        }

        public static ViewInfoCollection GetViewsByModule(string moduleName) 
        {
            List<string> viewTypes = new List<string>();
            List<ViewInfo> views = new List<ViewInfo>();

            foreach (KeyValuePair<string, OrionViewType> pair in _viewTypes)
            {
                // ModuleID is compared case-sensitively here, unlike the registry keys, so "orion"
                // does not match types registered under module "Orion".
                if (pair.Value.ModuleID.Equals(moduleName)) 
                {
                    viewTypes.Add(pair.Key);
                }
            }
            
            ViewsDALReadDelegate viewCollectorDelegate = delegate(System.Data.IDataReader reader)
            {
                try
                {
                    views.Add(CreateFromReader(reader));
                }
                catch (Exception ex)
                {
                    myLog.ErrorFormat("Failure creating ViewInfo from IDataReader: {0}", ex);
                }
            };

            // The same delegate serves every query, so views of all the module's types accumulate
            // in one list, type by type.
            foreach (string viewType in viewTypes)
            {
                ViewsDAL.GetRecordsByViewType(viewType, viewCollectorDelegate);
            }

            return new ViewInfoCollection(views);
        }

        public static ViewInfoCollection GetAllViews()
        {
            List<ViewInfo> views = new List<ViewInfo>();

            ViewsDALReadDelegate viewCollectorDelegate = delegate(System.Data.IDataReader reader)
            {
                try
                {
                    // Unlike the other readers, this checks the registry first and logs
                    // unregistered types as a warning instead of letting CreateFromReader throw.
                    if (CanCreateFromReader(reader))
                    {
                        views.Add(CreateFromReader(reader));
                    }
                    else
                    {
                        myLog.WarnFormat("Requested OrionViewType \"{0}\" was not found.", reader["ViewType"]);
                    }
                }
                catch (Exception ex)
                {
                    myLog.ErrorFormat("Failure creating ViewInfo from IDataReader: {0}", ex);
                }
            };

            ViewsDAL.GetAllRecords(viewCollectorDelegate);

            return new ViewInfoCollection(views);
        }

        public static ViewInfo GetViewById(int viewId) 
        {
            // Non-positive ids return null at once, without touching the cache or the database.
            if( viewId <= 0 )
                return null;

            // The result is stored in the request cache under a key such as
            // "ViewManager.ViewId.42". There is no catch here, so an unregistered type from
            // CreateFromReader reaches the caller as an exception.
            return RequestCache.Get( "ViewManager.ViewId." + viewId,
                delegate
                {
                    ViewInfo view = null;

                    ViewsDAL.GetRecordByViewID(viewId,
                        delegate(System.Data.IDataReader reader)
                        {
                            view = CreateFromReader(reader);
                        });

                    return view;
                } );
        }

        public static ResourceInfoCollection GetResourcesForView(ViewInfo view) 
        {
            // Sets View on each returned resource to the passed instance.
            ResourceInfoCollection resources = ResourceManager.GetResourcesForView(view.ViewID);
            foreach (ResourceInfo ri in resources)
            {
                ri.View = view;
            }
            return resources;
        }

        public static string GetUserPropertyNameByView(ViewInfo info) 
        {
            if (info == null)
                throw new ArgumentNullException("info", "ViewInfo instance must not be null.");
            
            return GetUserPropertyNameByViewType(info.ViewType);
        }

        public static string GetUserPropertyNameByViewType(string viewType)
        {
            if (string.IsNullOrEmpty(viewType))
                throw new ArgumentNullException("viewType", "Parameter 'viewType' must not be null or empty.");
            
            // Indexing with an unregistered type throws KeyNotFoundException here, whereas
            // GetResourceHostByViewType checks first and returns empty.
            OrionViewType orionViewType = _viewTypes[viewType];
            if (orionViewType != null)
            {
                string result = orionViewType.UserProperty;
                // Types from the orion module (any case) return the bare user property; others get
                // their module as a prefix. For example, module "NPM" with property "ViewID" gives
                // "NPM.ViewID".
                if (!orionViewType.ModuleID.Equals("orion", StringComparison.InvariantCultureIgnoreCase))
                {
                    result = string.Format("{0}.{1}", orionViewType.ModuleID, orionViewType.UserProperty);
                }
                return result;
            }
            return string.Empty;
        }

        public static IList<Type> GetSupportedInterfacesForViewType(string viewType)
        {
            // Each declared interface is followed by every interface it inherits, which
            // GetInterfaces returns in full, and repeats are dropped in first-seen order. For
            // example, declaring IB and IC, where both extend IA, gives [IB, IA, IC].
            List<Type> results = new List<Type>();
            OrionViewType orionViewType = _viewTypes[viewType];
            if (orionViewType != null)
            {
                foreach (Type supportedInteface in orionViewType.SupportedInterfaces)
                {
                    if (!results.Contains(supportedInteface))
                    {
                        results.Add(supportedInteface);
                        foreach (Type inherited in supportedInteface.GetInterfaces())
                        {
                            if (!results.Contains(inherited))
                            {
                                results.Add(inherited);
                            }
                        }
                    }
                }
            }
            return results;
        }

        public static IList<Type> GetRequireInterfacesForViewType(string viewType)
        {
            List<Type> results = new List<Type>();

            OrionViewType orionViewType = _viewTypes[viewType];

            if (orionViewType != null)
            {
                // Returns only the interfaces declared by provides elements, without the inherited
                // ones that GetSupportedInterfacesForViewType adds.
                return orionViewType.SupportedInterfaces;
            }

            return results;
        }

        public static string GetPagePathByViewType(string viewType)
        {
            if (string.IsNullOrEmpty(viewType))
                throw new ArgumentNullException("viewType", "Parameter 'viewType' must not be null or empty.");

            if (_viewTypes[viewType] != null)
            {
                return _viewTypes[viewType].PagePath;
            }

            return string.Empty;
        }

        public static ViewInfo CreateNewView(string viewTitle, string viewType, int columnCount, int column1Width, int column2Width, int column3Width)
        {
            // The inserted row is read back by the returned id, so the ViewInfo is built by
            // CreateFromReader like any loaded view; info stays null if no record comes back.
            int id = ViewsDAL.InsertNew(viewTitle, viewType, columnCount, column1Width, column2Width, column3Width, false, false, 0);
            ViewInfo info = null;
            ViewsDAL.GetRecordByViewID(
                id,
                delegate(System.Data.IDataReader reader)
                {
                    info = CreateFromReader(reader);
                });

            return info;
        }

        public static ViewInfo CloneView(ViewInfo oldView)
        {
            // The clone copies the type and column layout under a title unique among all views.
            // Each of the old view's resources is then copied into a new ResourceInfo pointing at
            // the clone and inserted.
            ViewInfo info = CreateNewView(GetClonedViewTitle(oldView.ViewTitle), oldView.ViewType, oldView.ColumnCount, oldView.Column1Width, oldView.Column2Width, oldView.Column3Width);

            ResourceInfoCollection resources = ResourceManager.GetResourcesForView(oldView.ViewID);
            foreach (ResourceInfo ri in resources)
            {
                ResourceManager.Insert(new ResourceInfo(ri) { View = info });
            }

            return info;
        }

        public static void DeleteView(ViewInfo info)
        {
            // The check uses the flag captured when this ViewInfo was built, not a fresh database
            // read.
            if (info.IsSystem)
                throw new ArgumentOutOfRangeException("info", "Cannot delete a system view.");

            ViewsDAL.Delete(info.ViewID);
        }

        public static void UpdateView(ViewInfo info)
        {
            ViewsDAL.Update(info);
        }

        #endregion // Views

        #region Private Methods

        public static bool CanCreateFromReader(System.Data.IDataReader reader)
        {
            // The ViewType value is trimmed before lookup, as in CreateFromReader, so padded
            // database values still resolve.
            return _viewTypes.ContainsKey( reader["ViewType"].ToString().Trim() );
        }

        /// <summary>
        /// Throws for an unregistered ViewType. GetViewsByType and GetViewsByModule catch this per
        /// record, and GetAllViews checks CanCreateFromReader first.
        /// </summary>
        private static ViewInfo CreateFromReader(System.Data.IDataReader reader)
        {
            string viewType = reader["ViewType"].ToString().Trim();
            string pagePath = _viewTypes[viewType].PagePath;
            string moduleName = _viewTypes[viewType].ModuleID;
            // Flags are true only for an exact uppercase "Y" after trimming; "y", "N" or an empty
            // value all give false.
            bool isCustomizable = reader["Customizable"].ToString().Trim().Equals("Y");
            bool isSystem = reader["System"].ToString().Trim().Equals("Y");
            Type netObjectType = _viewTypes[viewType].NetObjectType;

            ViewInfo viewInfo = new ViewInfo(moduleName, viewType, pagePath, isCustomizable, isSystem, netObjectType);

            viewInfo.ViewID = Convert.ToInt32(reader["ViewID"]);
            viewInfo.ViewTitle = reader["ViewTitle"].ToString().Trim();
            viewInfo.ViewKey = reader["ViewKey"].ToString().Trim();
            viewInfo.ColumnCount = Convert.ToInt32(reader["Columns"]);
            viewInfo.Column1Width = Convert.ToInt32(reader["Column1Width"]);
            viewInfo.Column2Width = Convert.ToInt32(reader["Column2Width"]);
            viewInfo.Column3Width = Convert.ToInt32(reader["Column3Width"]);
            // A NULL LimitationID is stored as 0.
            if (DBNull.Value != reader["LimitationID"])
                viewInfo.LimitationID = Convert.ToInt32(reader["LimitationID"]);
            else
                viewInfo.LimitationID = 0;

            return viewInfo;
        }

        private static string GetClonedViewTitle(string oldViewTitle)
        {
            // All views are loaded once, and every candidate title is checked against that list,
            // ignoring case.
            ViewInfoCollection views = ViewManager.GetAllViews();

            string viewTitle = string.Format(ValteMex.Orion.Core.Strings.Resources.LIBCODE_TM0_31, oldViewTitle);

            // The first candidate uses the one-argument title format. On a clash, the second
            // format is tried with counter 2, 3 and so on until a title is free.
            int i = 2;
            while (!ValidateViewTitle(views, viewTitle))
            {
                viewTitle = string.Format(ValteMex.Orion.Core.Strings.Resources.LIBCODE_TM0_32, i, oldViewTitle);
                i++;
            }

            return viewTitle;
        }

        private static bool ValidateViewTitle(ViewInfoCollection views, string newTitle)
        {
            foreach (ViewInfo view in views)
            {
                if (view.ViewTitle.Equals(newTitle, StringComparison.InvariantCultureIgnoreCase))
                    return false;
            }
            return true;
        }

        #endregion // Private Methods

        public static string GetResourceHostByViewType(string viewType)
        {
            // Unknown types return an empty string instead of throwing.
            if (!_viewTypes.ContainsKey(viewType))
                return string.Empty;

            return _viewTypes[viewType].ResourceHost;
        }

        public static List<Type> GetNetObjectTypesSupportedByViewType( string viewType )
        {
            IList<Type> viewTypesSupportedInterfaces = GetSupportedInterfacesForViewType( viewType );
            var allSupportedInterfaces = new List<Type>();
            foreach (Type supportedInterface in viewTypesSupportedInterfaces)
            {
                // For each expanded interface, this collects the NetObjectType of every registered
                // view type that declares that interface; duplicates are removed at the end.
                var supportedObjectTypesByInterface = ( _viewTypes.Where( x => x.Value.SupportedInterfaces.Contains( supportedInterface ) ).Select( x => x.Value.NetObjectType ) ).ToList();
                allSupportedInterfaces.AddRange( supportedObjectTypesByInterface );
            }

            return allSupportedInterfaces.Distinct().ToList();
        }
    }

	public class ViewInfo
	{
        private int _viewID;
        private string _viewTitle;
        private int _limitationID;
        private int _columns;
        private int _column1Width;
        private int _column2Width;
        private int _column3Width;
        private string _viewType;
        private string _viewKey;
        private string _moduleID;
        private string _pagePath;
        private bool _isCustomizable;
        private bool _isSystem;
        private Type _netObjectType;

        /// <summary>
        /// Module, type, page path, flags and NetObject type are fixed here and exposed read-only;
        /// identity and layout properties are set afterwards, as CreateFromReader does.
        /// </summary>
        public ViewInfo(string moduleID, string viewType, string pagePath, bool isCustomizable, 
                        bool isSystem, Type requiredNetObject)
        {
            _moduleID = moduleID;
            _viewType = viewType;
            _pagePath = pagePath;
            _isCustomizable = isCustomizable;
            _isSystem = isSystem;
            this._netObjectType = requiredNetObject;
        }

        protected ViewInfo()
        {
        }

        public int GetColumnWidth(int column)
        {
            // Columns above ColumnCount fail this check, while zero or negative columns pass it
            // and reach the final throw. For example, with ColumnCount 2, column 3 fails here and
            // column 0 fails after the switch.
            if (column > ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column",
                    string.Format("Specified column ({0}) exceeds the number of columns ({1}) for this view.", column, ColumnCount));
            }

            switch (column)
            {
                case 1:
                    return Column1Width;
                case 2:
                    return Column2Width;
                case 3:
                    return Column3Width;
            }
            throw new ArgumentOutOfRangeException("column", "Only columns 1, 2, and 3 are supported");
        }

		public int ViewID
		{ 
			get { return _viewID; } 
			set { _viewID = value; } 
		}

		public string ViewTitle
		{
			get { return _viewTitle; }
			set
			{
				// Null or empty titles are ignored, so the previous title stays.
				if (!string.IsNullOrEmpty(value))
				{
					_viewTitle = value;
				}
			}
		}

        public string ViewKey
        {
            get { return _viewKey; }
            set { _viewKey = value; }
        }

        public int LimitationID
        {
            get { return _limitationID; }
            set { _limitationID = value; }
        }

        public int ColumnCount
        {
            get { return _columns; }
            set 
            {
                // Values outside 1 to 3 are ignored without error, so a view whose count was never
                // set keeps 0.
                if (value > 0 && value <= 3)
                {
                    _columns = value;
                }
            }
        }

        public int Column1Width
        {
            get { return _column1Width; }
            set { _column1Width = value; }
        }

        public int Column2Width
        {
            get { return _column2Width; }
            set { _column2Width = value; }
        }

        public int Column3Width
        {
            get { return _column3Width; }
            set { _column3Width = value; }
        }

        public string ViewType
        {
            get { return _viewType; }
        }

        public string ModuleID
        {
            get { return _moduleID; }
        }

        public string PagePath
        {
            get { return this._pagePath; }
        }

        public bool IsCustomizable
        {
            get { return _isCustomizable; }
        }

        public bool IsSystem
        {
            get { return _isSystem; }
        }

        public Type NetObjectType
        {
            get { return this._netObjectType; }
        }

        public override bool Equals(object obj)
        {
            // Equality rests on ViewID alone, so two unsaved views that both have ID 0 are equal;
            // GetHashCode follows the same rule.
            if (!(obj is ViewInfo))
                return false;

            ViewInfo vi = (ViewInfo)obj;
            return (vi.ViewID == this.ViewID);
        }

        public override int GetHashCode()
        {
            return ViewID.GetHashCode();
        }
	}

	public class ViewInfoTitleComparer : IComparer<ViewInfo>
	{
		#region IComparer<ViewInfo> Members

		public int Compare(ViewInfo x, ViewInfo y)
		{
			// string.CompareTo orders the titles by the current culture's rules.
			return x.ViewTitle.CompareTo(y.ViewTitle);
		}

		#endregion
	}
}
