using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common
{
    public static class VMwareDAL
    {
        /// <summary>
        /// The timeout of calls to the ESX API (setting "VMWare-ESXAPITimeout"); 0 when not set.
        /// </summary>
        public static int GetVMwareEXSAPITimeout()
        {
            return SettingsDAL.GetCurrentInt("VMWare-ESXAPITimeout", 0);
        }

        /// <summary>
        /// A credential of the VMware credentials table, or null when there is none with the ID.
        /// </summary>
        public static Models.VMCredential GetVMwareCredential(long credentialID)
        {
            using (SqlCommand command = SqlHelper.GetTextCommand(
                "SELECT ID, Description, Username, Password FROM VMwareCredentials WHERE ID = @id"))
            {
                command.Parameters.AddWithValue("@id", credentialID);
                using (IDataReader reader = SqlHelper.ExecuteReader(command))
                {
                    if (!reader.Read())
                        return null;
                    return new Models.VMCredential
                    {
                        VMCredentialID = Convert.ToInt64(reader[0]),
                        Description = reader.IsDBNull(1) ? null : reader.GetString(1),
                        Username = reader.IsDBNull(2) ? null : reader.GetString(2),
                        Password = reader.IsDBNull(3) ? null : reader.GetString(3)
                    };
                }
            }
        }
    }
}
