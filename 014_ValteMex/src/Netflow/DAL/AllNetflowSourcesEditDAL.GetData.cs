using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.DAL
{
  public partial class AllNetflowSourcesEditDAL
  {
    /// <summary>
    /// Runs the query and reads its rows as the list of the given level: 0 vendors, 1 nodes, 2 interfaces.
    /// </summary>
    private static ArrayList GetData(string query, int listType)
    {
      using (SqlConnection conn = DatabaseFunctions.OpenNewDatabaseConnection())
      {
        using (SqlCommand sqlCommand = new SqlCommand(query, conn))
        {
          using (IDataReader reader = sqlCommand.ExecuteReader())
          {
            switch (listType)
            {
              case 0: return FormVendorsList(reader);
              case 1: return FormNodesList(reader);
              case 2: return FormInterfacesList(reader);
              default: throw new ArgumentOutOfRangeException("listType");
            }
          }
        }
      }
    }
  }
}
