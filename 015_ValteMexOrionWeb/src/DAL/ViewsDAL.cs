/*
 * Reads and writes rows of the Views table through SqlHelper commands. The read methods pass each
 * matching row to a caller-supplied ViewsDALReadDelegate while the reader is still open, so the
 * handler must copy what it needs before it returns. Both InsertNew overloads first check the
 * title against existing rows with IsTitleUnique. They then insert the row and read back its new
 * identity on one connection. Delete removes the view's resources through ResourcesDAL before it
 * removes the view row itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Logging;

namespace ValteMex.Orion.Web.DAL
{
    public class ViewsDAL
    {
        /// <summary>
        /// Calls handler once for each row of the table, in the order the database returns them; an
        /// empty table means handler is never called.
        /// </summary>
        public static void GetAllRecords(ViewsDALReadDelegate handler)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT * FROM Views"))
            {
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        handler(reader);
                    }
                }
            }
        }

        /// <summary>
        /// Passes at most one row to handler. If several rows share the ID only the first is read,
        /// and if none exists a warning is logged and handler is not called.
        /// </summary>
        public static void GetRecordByViewID(int viewID, ViewsDALReadDelegate handler)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT * FROM Views WHERE ViewID=@ViewID"))
            {
                cmd.Parameters.AddWithValue("@ViewID", viewID);
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        handler(reader);
                    }
                    else
                    {
                        myLog.WarnFormat("No views found with ViewID={0}", viewID);
                    }
                }
            }
        }

        /// <summary>
        /// Matches with LIKE against the stored ViewType with its trailing spaces removed, so a
        /// stored "Node  " matches viewType "Node". The argument itself is not trimmed.
        /// </summary>
        public static void GetRecordsByViewType(string viewType, ViewsDALReadDelegate handler)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT * FROM Views WHERE RTRIM(ViewType) LIKE @ViewType"))
            {
                cmd.Parameters.AddWithValue("@ViewType", viewType);
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        handler(reader);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the new ViewID. Throws ArgumentException before any insert is attempted when
        /// another row already has the same trimmed title.
        /// </summary>
        public static int InsertNew(string viewTitle, string viewType, int columns, int column1width, int column2width, int column3width, bool system, bool customizable, int limitationID)
        {
            if (!IsTitleUnique(viewTitle))
            {
                throw new ArgumentException("View title is not unique.", "viewTitle");
            }
            using (SqlConnection conn = DatabaseFunctions.CreateConnection())
            {
                using (SqlCommand cmd = SqlHelper.GetTextCommand(""))
                {
                    cmd.CommandText = @"INSERT INTO Views 
                                    ( ViewTitle,  ViewType,  Columns,  Column1Width,  Column2Width,  Column3Width,  System,  Customizable,  LimitationID) 
                            VALUES (@ViewTitle, @ViewType, @Columns, @Column1Width, @Column2Width, @Column3Width, @System, @Customizable, @LimitationID) ";

                    cmd.Parameters.AddWithValue("@ViewTitle", viewTitle);
                    cmd.Parameters.AddWithValue("@ViewType", viewType);
                    cmd.Parameters.AddWithValue("@Columns", columns);
                    cmd.Parameters.AddWithValue("@Column1Width", column1width);
                    cmd.Parameters.AddWithValue("@Column2Width", column2width);
                    cmd.Parameters.AddWithValue("@Column3Width", column3width);
                    // System and Customizable are stored as "Y"/"N" text rather than as bits.
                    cmd.Parameters.AddWithValue("@System", system ? "Y" : "N");
                    cmd.Parameters.AddWithValue("@Customizable", customizable ? "Y" : "N");
                    cmd.Parameters.AddWithValue("@LimitationID", limitationID);
                    // The insert and the identity query below are both given conn because
                    // @@IDENTITY reports the last identity created in the current session, and a
                    // query on another connection would not see this insert.
                    int rowsAffected = SqlHelper.ExecuteNonQuery(cmd, conn);
                    if (1 == rowsAffected)
                    {
                        // The same command object is reused, so the insert parameters are cleared
                        // before the parameterless SELECT.
                        cmd.Parameters.Clear();
                        cmd.CommandText = "SELECT @@IDENTITY";
                        int viewID = Convert.ToInt32(SqlHelper.ExecuteScalar(cmd, conn));
                        return viewID;
                    }
                    else
                    {
                        // Any count other than exactly 1 is logged and turned into an exception,
                        // so callers never receive an ID for a failed insert.
                        myLog.ErrorFormat("Failure inserting new view.  Rows affected: {0}", rowsAffected);
                        throw new InvalidOperationException("Failure creating new View record.");
                    }
                }
            }
        }
        public static int InsertNew(string viewTitle, string viewType, bool system, bool customizable, int limitationID)
        {
            if (!IsTitleUnique(viewTitle))
            {
                throw new ArgumentException("View title is not unique.", "viewTitle");
            }
            using (SqlConnection conn = DatabaseFunctions.CreateConnection())
            {
                using (SqlCommand cmd = SqlHelper.GetTextCommand(""))
                {
                    // This overload leaves Columns and the column widths to the table's defaults.
                    cmd.CommandText = @"INSERT INTO Views 
                                    ( ViewTitle,  ViewType,  System,  Customizable,  LimitationID) 
                            VALUES (@ViewTitle, @ViewType, @System, @Customizable, @LimitationID) ";

                    cmd.Parameters.AddWithValue("@ViewTitle", viewTitle);
                    cmd.Parameters.AddWithValue("@ViewType", viewType);
                    cmd.Parameters.AddWithValue("@System", system ? "Y" : "N");
                    cmd.Parameters.AddWithValue("@Customizable", customizable ? "Y" : "N");
                    cmd.Parameters.AddWithValue("@LimitationID", limitationID);
                    int rowsAffected = SqlHelper.ExecuteNonQuery(cmd, conn);
                    if (1 == rowsAffected)
                    {
                        cmd.Parameters.Clear();
                        cmd.CommandText = "SELECT @@IDENTITY";
                        int viewID = Convert.ToInt32(SqlHelper.ExecuteScalar(cmd, conn));
                        return viewID;
                    }
                    else
                    {
                        myLog.ErrorFormat("Failure inserting new view.  Rows affected: {0}", rowsAffected);
                        throw new InvalidOperationException("Failure creating new View record.");
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites the title, column count, the three widths and LimitationID of the row with
        /// vInfo.ViewID, and leaves ViewType, System and Customizable as stored. Throws for a null
        /// vInfo or a ViewID of 0. ViewTitle must be non-null because it is trimmed.
        /// </summary>
        public static void Update(ViewInfo vInfo)
        {
            if (vInfo == null)
            {
                throw new ArgumentNullException("vInfo");
            }
            if (vInfo.ViewID == 0)
            {
                throw new ArgumentException("ViewID must be nonzero.");
            }
            using (SqlCommand cmd = SqlHelper.GetTextCommand(""))
            {
                cmd.CommandText = @"UPDATE Views SET ViewTitle=@ViewTitle, Columns=@Columns, Column1Width=@Col1Width,
                                                        Column2Width=@Col2Width, Column3Width=@Col3Width, LimitationID=@LimID
                                                    WHERE ViewID=@ViewID";
                cmd.Parameters.AddWithValue("@ViewTitle", vInfo.ViewTitle.Trim());
                cmd.Parameters.AddWithValue("@Columns", vInfo.ColumnCount);
                cmd.Parameters.AddWithValue("@Col1Width", vInfo.Column1Width);
                cmd.Parameters.AddWithValue("@Col2Width", vInfo.Column2Width);
                cmd.Parameters.AddWithValue("@Col3Width", vInfo.Column3Width);
                cmd.Parameters.AddWithValue("@LimID", vInfo.LimitationID);
                cmd.Parameters.AddWithValue("@ViewID", vInfo.ViewID);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        public static void Delete(int viewID)
        {
            // delete all resources in this view
            var resources = new List<int>();
            // Only IDs are collected while the reader is open. The deletes run after
            // GetRecordsByViewID returns, so no delete is issued while that reader is still
            // reading.
            ResourcesDALReadDelegate handler = (IDataReader reader, ViewInfo view) =>
            {
                resources.Add(Convert.ToInt32(reader["ResourceID"]));
            };
            ResourcesDAL.GetRecordsByViewID(viewID, handler);
            foreach (int resourceID in resources)
            {
                ResourcesDAL.Delete(resourceID);
            }

            // delete the view row
            using (SqlCommand cmd = SqlHelper.GetTextCommand(""))
            {
                cmd.CommandText = @"DELETE FROM Views WHERE ViewID=@ViewID";
                cmd.Parameters.AddWithValue("@ViewID", viewID);
                int rowsAffected = SqlHelper.ExecuteNonQuery(cmd);
                // A view that does not exist gives 0 rows. That case is only logged at debug level
                // and the method returns normally, after any resources have already been deleted.
                if (1 != rowsAffected)
                {
                    myLog.DebugFormat("Error occurred while attempting to delete view {0}, rows affected = {1}", viewID, rowsAffected);
                }
            }
        }

        #region private methods

        /// <summary>
        /// Counts rows whose right-trimmed ViewTitle matches the fully trimmed argument, so " Main
        /// " and a stored "Main   " count as the same title. Returns true only when the count is 0.
        /// </summary>
        private static bool IsTitleUnique(string viewTitle)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT Count(ViewTitle) FROM Views WHERE RTRIM(ViewTitle) LIKE @ViewTitle"))
            {
                cmd.Parameters.AddWithValue("@ViewTitle", viewTitle.Trim());
                int count = Convert.ToInt32(SqlHelper.ExecuteScalar(cmd));
                return (0 == count);
            }
        }

        /// <summary>
        /// Shared by all the static methods for warnings and errors.
        /// </summary>
        private static ValteMex.Logging.Log myLog = new ValteMex.Logging.Log();

        #endregion

    } // end class ViewsDAL

} // end namespace ValteMex.Orion.Web.DAL
