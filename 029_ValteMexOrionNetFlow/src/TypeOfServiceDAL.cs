/*
 * Builds a map from DSCP byte value to ToSID by reading the TypesOfService table row by row.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow
{
    internal class TypeOfServiceDAL : ITypeOfServiceDAL
    {
        #region Public Methods

        public Dictionary<byte, int> EnumerateTypeOfService()
        {
            Dictionary<byte, int> result = new Dictionary<byte, int>();
            // Rows with ToSID 0 are left out of the map entirely.
            string query = @"SELECT ToSID, DSCPinByte From TypesOfService WHERE ToSID<>0
                             ORDER BY DSCPinByte";


            using (SqlCommand cmd = SqlHelper.GetTextCommand(query))
            {
                using (IDataReader rdr = SqlHelper.ExecuteReader(cmd))
                {
                    while (rdr.Read())
                    {
                        int id = DatabaseFunctions.GetInt32(rdr, 0);
                        byte dscp = DatabaseFunctions.GetByte(rdr, 1);   
                        // When several rows share a DSCP value, only the first one read is kept,
                        // and later duplicates are ignored without an error.
                        if(!result.ContainsKey(dscp))
                        {
                            result.Add(dscp, id);
                        }
                    }
                }
            }

            return result;
        }

        #endregion
    }
}
