/*
 * Static facade that forwards every custom-property call unchanged to CustomPropertyMgr. The calls
 * cover checking whether a field is custom, listing property names for a table, reading a
 * property's type, size and per-object value, writing a value, and converting values between
 * types. It holds no state of its own, so results and errors come entirely from CustomPropertyMgr.
 * The class is marked obsolete, so every use of it is flagged and callers are pointed to
 * CustomPropertyMgr.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Web.Caching;
using System.Web.Security;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Logging;
using System.Collections.Generic;

namespace ValteMex.Orion.Web
{
    [Obsolete("This class will be removed after Orion 9.6. Please use ValteMex.Orion.Core.Common.CustomPropertyMgr.")]
    public class CustomPropertyManager
    {
        public static bool IsCustom(String tableName, String fieldName)
        {
            return CustomPropertyMgr.IsCustom(tableName, fieldName);
        }

        public static IList<String> GetPropNamesForTable(String tableName)
        {
            // Leaves out unsortable properties by passing false for includeUnsortable.
            return CustomPropertyMgr.GetPropNamesForTable(tableName, false);
        }

        public static IList<String> GetPropNamesForTable(String tableName, bool includeUnsortable)
        {
            return CustomPropertyMgr.GetPropNamesForTable(tableName, includeUnsortable);
        }

        //same as GetPropNamesForTable but without A. in beginning of name
        public static IList<String> GetPropNamesForTableClean(String tableName)
        {
            return CustomPropertyMgr.GetPropNamesForTableClean(tableName);
        }

        public static Type GetTypeForProp(String tableName, String propName)
        {
            return CustomPropertyMgr.GetTypeForProp(tableName, propName);
        }

        public static String GetCustomProp(String tableName, String propName, Int32 objectID)
        {
            // Returns the value as a string for the object identified by objectID in tableName.
            return CustomPropertyMgr.GetCustomProp(tableName, propName, objectID);
        }

        public static Int32 GetCustomPropSize(String tableName, String propName)
        {
            return CustomPropertyMgr.GetCustomPropSize(tableName, propName);
        }

        public static void SetCustomProp(String tableName, String propName, Int32 objectID, object value)
        {
            CustomPropertyMgr.SetCustomProp(tableName, propName, objectID, value);
        }

        public static object ChangeType(object value, Type type)
        {
            return CustomPropertyMgr.ChangeType(value, type);
        }
    }
}
