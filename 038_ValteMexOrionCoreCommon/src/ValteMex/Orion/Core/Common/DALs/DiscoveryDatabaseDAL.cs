using System;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common.DALs
{
    public static class DiscoveryDatabaseDAL
    {
        /// <summary>
        /// The description of an interface type (ifType) from the InterfaceTypes table; empty when unknown.
        /// </summary>
        public static string GetInterfaceTypeDescription(int interfaceType)
        {
            using (SqlCommand command = SqlHelper.GetTextCommand("SELECT Description FROM InterfaceTypes WHERE InterfaceType = @type"))
            {
                command.Parameters.AddWithValue("@type", interfaceType);
                object value = SqlHelper.ExecuteScalar(command);
                return value == null || value == DBNull.Value ? string.Empty : value.ToString();
            }
        }

        /// <summary>
        /// The name of an interface type (ifType) from the InterfaceTypes table; empty when unknown.
        /// </summary>
        public static string GetInterfaceTypeName(int interfaceType)
        {
            using (SqlCommand command = SqlHelper.GetTextCommand("SELECT Name FROM InterfaceTypes WHERE InterfaceType = @type"))
            {
                command.Parameters.AddWithValue("@type", interfaceType);
                object value = SqlHelper.ExecuteScalar(command);
                return value == null || value == DBNull.Value ? string.Empty : value.ToString();
            }
        }
    }
}
