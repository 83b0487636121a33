/*
 * Reads resources from the database into ResourceInfo objects and writes them back through the DAL
 * classes. For a whole view, it loads every property collection first and passes each row's
 * reader, with that lookup, to CreateFromReader. For a single resource it passes no lookup, so the
 * properties come from the resource's ID. Insert stores a new resource and then writes its
 * properties under the new ID.
 */
using System;
using System.Data;
using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.Orion.Web.DAL;

namespace ValteMex.Orion.Web
{
    public class ResourceManager
    {
        private static Log myLog = new Log();

        public static ResourceInfoCollection GetResourcesForView(int viewId)
        {
            var resources = new ResourceInfoCollection();
            var properties = ResourcePropertiesDAL.GetResourceProperties(viewId);
            ResourcesDAL.GetRecordsByViewID(viewId,
                delegate(IDataReader reader, ViewInfo view)
                    {
                        var resourceInfo = CreateFromReader(reader, view, properties);

                        // Rows whose file OrionModuleManager does not allow are left out of the
                        // result and are only logged as a warning.
                        if (OrionModuleManager.isResourceAllowed(resourceInfo.File))
                            resources.Add(resourceInfo);
                        else
                            myLog.WarnFormat("Resource {0} present on view but can't be added due to resource host disabled", resourceInfo.Name);
                    });

            return resources;
        }

        public static ResourceInfo GetResourceByID(int resourceID)
        {
            // Stays null when the DAL reports no row; if it reports several, the last one wins.
            ResourceInfo resource = null;

            ResourcesDAL.GetRecordByResourceID(resourceID,
                                               (reader, view) =>
                                               resource = CreateFromReader(reader, null, null));

            return resource;
        }

        private static ResourceInfo CreateFromReader(IDataReader reader, ViewInfo view,
                                                     Dictionary<int, ResourcePropertyCollection> resourcePropertyLookup)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            int resourceId = (int)reader["ResourceID"];

            ResourceInfo resource;

            if (resourcePropertyLookup == null)
            {
                resource = new ResourceInfo();
                resource.ID = resourceId;
            }
            else
            {
                ResourcePropertyCollection values;

                // A resource with no stored properties gets a new collection for its ID instead of
                // failing the lookup.
                if (!resourcePropertyLookup.TryGetValue(resourceId, out values))
                {
                    values = new ResourcePropertyCollection(resourceId, false);
                }

                resource = new ResourceInfo(resourceId, values);
            }

            // These casts unbox directly, so the columns must hold 16-bit integers; a boxed int
            // here raises InvalidCastException.
            resource.Column = (short)reader["ViewColumn"];
            resource.Position = (short)reader["Position"];
            resource.Title = (string)reader["ResourceTitle"];

            if (String.IsNullOrEmpty(resource.Title))
                resource.Title = (string)reader["ResourceName"];

            resource.SubTitle = (string)reader["ResourceSubTitle"];
            resource.Name = (string)reader["ResourceName"];
            // Surrounding whitespace is trimmed so that the .ascx suffix test in IsAspNetControl
            // sees the real ending.
            resource.File = ((string)reader["ResourceFile"]).Trim();

            if (view != null)
            {
                resource.View = view;
            }
            else
            {
                // When no view is supplied, the view is looked up from the row's ViewID, once per
                // call.
                resource.View = ViewManager.GetViewById(Convert.ToInt32(reader["ViewID"]));
            }

            return resource;
        }

        public static void Insert(ResourceInfo resource)
        {
            var id = ResourcesDAL.Insert(resource);
            // Properties must be read before the ID is assigned, because the ID setter swaps in an
            // empty collection for the new ID; reading first keeps the pairs set beforehand, such
            // as a template's initial properties.
            var properties = resource.Properties;

            resource.ID = id;

            foreach (System.Collections.DictionaryEntry pair in properties)
            {
                ResourcePropertiesDAL.AddProperty(resource.ID, (string)pair.Key, (string)pair.Value);
            }
        }

        public static ResourceInfo CreateFromTemplate(ResourceTemplate template, ViewInfo View)
        {
            // ID stays 0, so the properties added below exist only in memory until Insert stores
            // the resource and writes them under its new ID.
            ResourceInfo resource = new ResourceInfo();
            resource.Name = template.Title;
            resource.Title = template.Title;
            resource.SubTitle = String.Empty;
            resource.File = template.ControlPath;
            resource.View = View;

            foreach (KeyValuePair<string, string> pair in template.InitialProperties)
            {
                resource.Properties[pair.Key] = pair.Value;
            }

            return resource;
        }

        public static void DeleteById(int resourceId)
        {
            ResourcesDAL.Delete(resourceId);
        }

        public static void SetPositionById(int position, int resourceId)
        {
            ResourcesDAL.SetPosition(position, resourceId);
        }

        public static void SetPositionById(int position, int column, int resourceId)
        {
            ResourcesDAL.SetPosition(position, column, resourceId);
        }
    }
}
