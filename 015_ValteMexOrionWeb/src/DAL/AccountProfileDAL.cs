/*
 * Reads and writes per-account profile settings that are stored as columns of the Accounts table,
 * mapping them to and from ASP.NET SettingsProperty values, with booleans stored as "Y" or "N".
 * GetProperties converts the single settings row it gets through MembershipAccountDAL.
 * SetProperties first reads the current values through GetProperties, then runs one parameterized
 * UPDATE keyed by AccountID. After a single-row update it invalidates the account cache and
 * reports the changed fields as a modify indication through the information service. Property
 * names may carry a qualifier before the first dot, which is removed to get the column name.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.Profile;
using System.Text;
using ValteMex.InformationService.Contract2;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Indications;

namespace ValteMex.Orion.Web.DAL
{
    // Do not create instances of this class. Namespace only.
    public class AccountProfileDAL
    {
        /// <summary>
        /// Shared logger; failures in this class are logged and turned into an empty collection or
        /// false rather than rethrown.
        /// </summary>
        private static readonly Log myLog = new Log();

        public static SettingsPropertyValueCollection GetProperties(string username, SettingsPropertyCollection properties)
        {
            SettingsPropertyValueCollection collection = new SettingsPropertyValueCollection();
            // The settings row maps column names to values; an empty map is taken to mean that no
            // such account exists.
            Dictionary<string, object> row = MembershipAccountDAL.GetSettingsForAccount(username);
            if (row.Count == 0)
            {
                myLog.ErrorFormat("Attempted to retreive properties for nonexistent user {0}.", username);
                return collection;
            }

            foreach (SettingsProperty property in properties)
            {
                // Any failure for a single property, such as a column missing from the row or a
                // failed conversion, is caught below. That property is then left out of the
                // returned collection while the remaining ones are still read.
                try
                {
                    SettingsPropertyValue value = new SettingsPropertyValue(property);
                    string databaseColumnName = property.Name;
                    // A qualified name such as "Group.Name" becomes "Name"; only the text up to
                    // and including the first dot is dropped.
                    if (databaseColumnName.Contains("."))
                    {
                        databaseColumnName = databaseColumnName.Substring(databaseColumnName.IndexOf('.') + 1);
                    }
                    if (!row[databaseColumnName].Equals(System.DBNull.Value))
                    {
                        // Booleans are stored as text: only "Y" reads as true, so "N", "y" or any
                        // other value gives false.
                        if (true.GetType().Equals(property.PropertyType))
                        {
                            value.PropertyValue = (row[databaseColumnName].ToString().Equals("Y"));
                        }
                        else
                        {
                            // Any other type is converted from the stored value into the
                            // property's declared type with Convert.ChangeType.
                            value.PropertyValue = Convert.ChangeType(row[databaseColumnName], property.PropertyType);
                        }
                    }
                    else if (typeof(bool).Equals(property.PropertyType))
                    {
                        // A database NULL maps to a type default: false, 0 or DateTime.MinValue
                        // for those three types, and null for any other type.
                        value.PropertyValue = false;
                    }
                    else if (typeof(int).Equals(property.PropertyType))
                    {
                        value.PropertyValue = 0;
                    }
                    else if (typeof(DateTime).Equals(property.PropertyType))
                    {
                        value.PropertyValue = DateTime.MinValue;
                    }
                    else
                    {
                        value.PropertyValue = null;
                    }

                    collection.Add(value);
                }
                catch (Exception exception)
                {
                    myLog.ErrorFormat("Failure retreiving property {0} for user {1}: {2}; Exception details: {3}", property.Name, username, exception.Message, exception);
                }
            }

            return collection;
        }

        public static bool SetProperties(string username, SettingsPropertyValueCollection properties)
        {
            // A null or empty collection returns false without touching the database.
            if (properties == null)
            {
                return false;
            }
            else if (properties.Count == 0)
            {
                return false;
            }
            else
            {
                // Old values must be read before the UPDATE runs so that ReportChange can compare
                // them with the new ones.
                SettingsPropertyCollection column_names = new SettingsPropertyCollection();
                foreach (SettingsPropertyValue value in properties)
                {
                    column_names.Add(value.Property);
                }
                SettingsPropertyValueCollection oldValues = GetProperties(username, column_names);
                try
                {
                    // The command starts with empty text; the UPDATE statement is assigned only
                    // after all SET clauses and parameters are built.
                    using (SqlCommand sqlCmd = SqlHelper.GetTextCommand(""))
                    {
                        // Load command parameters
                        StringBuilder updateText = new StringBuilder();
                        // Empty for the first SET clause and a comma afterwards, so no leading
                        // comma is written.
                        string listSeparator = string.Empty;
                        updateText.Append("UPDATE Accounts SET ");
                        foreach (SettingsPropertyValue value in properties)
                        {
                            // Strip qualification from column names (when present)
                            string columnName = value.Name;
                            // Column and parameter names both come from the stripped name. For
                            // example, properties A and B yield "UPDATE Accounts SET  A=@A , B=@B
                            // WHERE AccountID=@AccountID".
                            if (columnName.Contains("."))
                            {
                                columnName = columnName.Substring(columnName.IndexOf('.') + 1);
                            }

                            updateText.Append(listSeparator);
                            updateText.AppendFormat(" {0}=@{0} ", columnName);
                            // Values go in as parameters. Null becomes DBNull, booleans become "Y"
                            // or "N" to match how GetProperties reads them, and anything else is
                            // passed unchanged.
                            if (value.PropertyValue == null)
                            {
                                sqlCmd.Parameters.AddWithValue("@" + columnName, System.DBNull.Value);
                            }
                            else if (true.GetType().Equals(value.Property.PropertyType))
                            {
                                sqlCmd.Parameters.AddWithValue("@" + columnName, (Convert.ToBoolean(value.PropertyValue) ? "Y" : "N"));
                            }
                            else
                            {
                                sqlCmd.Parameters.AddWithValue("@" + columnName, value.PropertyValue);
                            }
                            listSeparator = ",";
                        }
                        updateText.Append(" WHERE AccountID=@AccountID");
                        sqlCmd.CommandText = updateText.ToString();
                        sqlCmd.Parameters.AddWithValue("@AccountID", username);

                        int rowsAffected = SqlHelper.ExecuteNonQuery(sqlCmd);
                        // Only exactly one affected row counts as success; zero rows (no row has
                        // that AccountID) or several rows are logged and return false.
                        if (rowsAffected == 1)
                        {
                            // Cache invalidation and change reporting run only after a successful
                            // write. If either throws, the error is logged as a warning and the
                            // method still returns true, because the row is already updated.
                            try
                            {
                                MembershipAccountDAL.InvalidateCache(username);
                                ReportChange(username, oldValues, properties);
                            }
                            catch (Exception exception)
                            {
                                myLog.Warn("Failed to report account change.", exception);
                            }

                            return true;
                        }

                        myLog.ErrorFormat("Unexpected number of rows affected by SetProperties({0}, ...), rows affected = {1}", username, rowsAffected);
                        return false;
                    }
                }
                catch (Exception exception)
                {
                    // Any failure while building or running the UPDATE is logged and reported as
                    // false.
                    myLog.ErrorFormat("Caught exception in SetProperties({0}, ...): {1}", username, exception);
                    return false;
                }
            }
        }


        /// <summary>
        /// Sends one modify indication for the account. Its property bag holds AccountID,
        /// InstanceType and every changed property that has an information-service name, and it is
        /// sent even when no mapped property changed.
        /// </summary>
        private static void ReportChange(string username, SettingsPropertyValueCollection oldValues, SettingsPropertyValueCollection newValues)
        {
            using (var proxy = Core.Common.InformationServiceConnectionProvider.CreateReporterToMainHostV3())
            {
                var props = new PropertyBag();
                props["AccountID"] = username;
                props["InstanceType"] = "Orion.Accounts";

                foreach (SettingsPropertyValue newValue in newValues)
                {
                    // Old values are looked up by the full property name. A value counts as
                    // changed when exactly one side is null, or when Equals on the new value
                    // returns false.
                    SettingsPropertyValue oldValue = oldValues[newValue.Name];
                    if ((newValue.PropertyValue == null && oldValue.PropertyValue != null) ||
                        (newValue.PropertyValue != null && oldValue.PropertyValue == null) ||
                        (newValue.PropertyValue != null && newValue.PropertyValue.Equals(oldValue.PropertyValue) == false))
                    {
                        string swisPropertyName = SwisPropertyNameFromProfilePropertyName(newValue.Name);
                        if (swisPropertyName != null) 
                            props[swisPropertyName] = newValue.PropertyValue;
                    }
                }

                proxy.ReportIndication(IndicationHelper.GetIndicationType(IndicationType.Modify_InstanceModified), IndicationHelper.GetIndicationProperties(), props);
            }
        }

        /// <summary>
        /// Maps a profile property name to its information-service name. Five names pass through
        /// unchanged and AllowEventClear becomes CanClearEvents; any other name, including a
        /// qualified name with a dot, returns null and is not reported.
        /// </summary>
        private static string SwisPropertyNameFromProfilePropertyName(string profilePropertyName)
        {
            switch (profilePropertyName)
            {
                case "LimitationID1":
                case "LimitationID2":
                case "LimitationID3":
                case "AllowAdmin":
                case "AllowNodeManagement":
                    return profilePropertyName;
                case "AllowEventClear":
                    return "CanClearEvents";
                default:
                    return null;
            }
        }
    }
}
