/*
 * Reads and writes name/value properties of page resources stored in the ResourceProperties table.
 * The read methods stream rows to a caller-supplied delegate, and GetResourceProperties uses that
 * to build one ResourcePropertyCollection per ResourceID for a whole view. Writes go through
 * AddUpdateProperty, an insert-or-update in one SQL batch. AddProperty and UpdateProperty both
 * call it, so adding an existing name overwrites it and updating a missing name creates it.
 * Property names are matched with LIKE in updates and deletes, so % and _ in a name act as
 * wildcards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

using ValteMex.Logging;

namespace ValteMex.Orion.Web.DAL
{
    public class ResourcePropertiesDAL
    {
        public static Dictionary<int, ResourcePropertyCollection> GetResourceProperties(int viewId)
        {
            Dictionary<int, ResourcePropertyCollection> result = new Dictionary<int, ResourcePropertyCollection>();

            // Rows arrive one per property: the first row seen for a ResourceID creates its
            // collection and later rows append to it. A view with no properties yields an empty
            // dictionary.
            GetRecordsByViewID(viewId, delegate(IDataReader reader)
            {
                int resourceID = DatabaseFunctions.GetInt32(reader, "ResourceID");
                ResourcePropertyCollection propertyCollection;
                if (!result.TryGetValue(resourceID, out propertyCollection))
                {
                    propertyCollection = new ResourcePropertyCollection(resourceID, false);
                    result[resourceID] = propertyCollection;
                }

                // Pairs are added with AddWithoutSave; a database NULL becomes an empty string
                // through DBNull.ToString.
                propertyCollection.AddWithoutSave(reader["PropertyName"].ToString(), reader["PropertyValue"].ToString());
            });

            return result;
        }

        public static void GetRecordsByViewID(int viewID, ResourcePropertiesDALReadDelegate handler)
        {
            // The join limits rows to resources that belong to the given view.
            using (SqlCommand cmd = SqlHelper.GetTextCommand(String.Format(@"
SELECT ResourceProperties.* FROM ResourceProperties
INNER JOIN Resources ON ResourceProperties.ResourceID = Resources.ResourceID
WHERE Resources.ViewID=@view")))
            {
                cmd.Parameters.AddWithValue("@view", viewID);
                using (SqlDataReader reader = (SqlDataReader) SqlHelper.ExecuteReader(cmd))
                {
                    // HasRows only decides whether to log; with no rows the handler is never
                    // called.
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // The handler must read only the current row, because the reader is
                            // disposed when this method returns.
                            handler(reader);
                        }
                    }
                    else
                    {
                        myLog.DebugFormat("No resource properties found for ViewID={0}", viewID);
                    }
                }
            }
        }

        public static void GetRecordsByResourceID(int resourceID, ResourcePropertiesDALReadDelegate handler)
        {

            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT * FROM ResourceProperties WHERE ResourceID=@ResourceID"))
            {
                cmd.Parameters.AddWithValue("@ResourceID", resourceID);
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        handler(reader);
                    }
                }
            }
        }

        public static void AddUpdateProperty(int resourceID, string propertyName, string propertyValue)
        {
            // IF EXISTS picks update or insert, so each call leaves at least one row for the name;
            // the UPDATE changes every row whose name matches the LIKE pattern.
            using (SqlCommand cmd = SqlHelper.GetTextCommand(@"IF EXISTS(SELECT TOP 1 * FROM ResourceProperties WHERE ResourceID=@ResourceID AND PropertyName LIKE @PropertyName)
					Update ResourceProperties SET PropertyValue=@PropertyValue WHERE ResourceID=@ResourceID AND PropertyName LIKE @PropertyName
					ELSE
					INSERT INTO ResourceProperties (ResourceID, PropertyName, PropertyValue) VALUES (@ResourceID, @PropertyName, @PropertyValue)"))
            {
                cmd.Parameters.AddWithValue("@ResourceID", resourceID);
                cmd.Parameters.AddWithValue("@PropertyName", propertyName);
                cmd.Parameters.AddWithValue("@PropertyValue", propertyValue);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        public static void AddProperty(int resourceID, string propertyName, string propertyValue)
        {
            AddUpdateProperty(resourceID, propertyName, propertyValue);
        }

        public static void UpdateProperty(int resourceID, string propertyName, string newValue)
        {
            AddUpdateProperty(resourceID, propertyName, newValue);
        }

        public static void DeleteRecordsByResourceID(int resourceID)
        {
            // Removes every property of the resource in one statement.
            using (SqlCommand cmd = SqlHelper.GetTextCommand("DELETE FROM ResourceProperties WHERE ResourceID=@ResourceID"))
            {
                cmd.Parameters.AddWithValue("@ResourceID", resourceID);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        public static void DeleteRecord(int resourceID, string propertyName)
        {
            // LIKE matching can remove more than one row; for example, a name "Title%" deletes all
            // names starting with Title.
            using (SqlCommand cmd = SqlHelper.GetTextCommand("DELETE FROM ResourceProperties WHERE ResourceID=@ResourceID AND PropertyName LIKE @PropertyName"))
            {
                cmd.Parameters.AddWithValue("@ResourceID", resourceID);
                cmd.Parameters.AddWithValue("@PropertyName", propertyName);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        private static Log myLog = new Log();
    }
}
