/*
 * Reads and writes rows of the Resources table, where each resource sits in a view, at a column
 * and at a position within that column. Reads pass each row to a caller's ResourcesDALReadDelegate
 * along with the data reader and, in one method, the ViewInfo. Writes can insert at a given
 * position or after the column's highest one, shift positions to open a slot, reposition or move a
 * resource, update its texts and delete it. Titles and subtitles are passed through
 * WebSecurityHelper.SanitizeHtml before they are stored.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Web.Helpers;

namespace ValteMex.Orion.Web.DAL
{
	public class ResourcesDAL
    {
        /// <summary>
        /// Shared by all calls; used only when an insert does not affect exactly one row.
        /// </summary>
        private static Log myLog = new Log();
        #region Public Static Method
        /// <summary>
        /// Looks up the view once before the query and passes that same ViewInfo with every row.
        /// Rows arrive ordered by column, then by position within the column. The handler is never
        /// called if the view has no resources.
        /// </summary>
        public static void GetRecordsByViewID(int viewID, ResourcesDALReadDelegate handler)
        {
            ViewInfo cur_view = ViewManager.GetViewById(viewID);
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT * FROM Resources WHERE ViewID=@ViewID ORDER BY ViewColumn, Position "))
            {
                cmd.Parameters.AddWithValue("@ViewID", viewID);
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        handler(reader, cur_view);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same query with the same ordering as GetRecordsByViewID, but the handler gets
        /// null in place of the view and must not rely on that argument.
        /// </summary>
        public static void GetResourcesByViewID(int viewID, ResourcesDALReadDelegate handler)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT * FROM Resources WHERE ViewID=@ViewID ORDER BY ViewColumn, Position "))
            {
                cmd.Parameters.AddWithValue("@ViewID", viewID);
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        handler(reader, null);
                    }
                }
            }
        }

        /// <summary>
        /// Calls the handler at most once, with the first matching row, and not at all when no
        /// resource has that ID.
        /// </summary>
        public static void GetRecordByResourceID(int resourceID, ResourcesDALReadDelegate handler)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT * FROM Resources WHERE ResourceID=@ResourceID"))
            {
                cmd.Parameters.AddWithValue("@ResourceID", resourceID);
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        handler(reader, null);
                    }
                }
            }
        }


        /// <summary>
        /// Passes a null position, so the resource is appended after the last one in its view
        /// column.
        /// </summary>
        public static int Insert(ResourceInfo resource)
        {
            return Insert(resource.View.ViewID, resource.Column, resource.Name, resource.File, resource.Title, resource.SubTitle, null);
        }

        /// <summary>
        /// Adds one to every position at or after the given one in that view and column, which
        /// opens a gap. For example, positions 1, 2, 3 with position 2 become 1, 3, 4, leaving slot
        /// 2 free.
        /// </summary>
        public static void MoveAllOnePositionBelow(int viewId, int column, int position)
        {
            string sqlCmd = @"
UPDATE Resources SET [Position]=[Position]+1 WHERE
[ViewID]=@view AND [ViewColumn]=@column AND Position>=@position";

            using (SqlCommand cmd = SqlHelper.GetTextCommand(sqlCmd))
            {
                cmd.Parameters.AddWithValue("view", viewId);
                cmd.Parameters.AddWithValue("column", column);
                cmd.Parameters.AddWithValue("position", position);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        public static int Insert(int viewId, int column, string resourceName, string resourceFile, string title, string subtitle, int? position)
        {
            string posval = position.HasValue ? "@position" : "ISNULL(MAX(Position),0)+1";
            string maxsel = position.HasValue ? "" : " FROM Resources WHERE ViewID=@view and ViewColumn=@column";

            string sqlCmd = @"
INSERT INTO Resources (ViewID, ViewColumn, Position, ResourceName, ResourceFile, ResourceTitle, ResourceSubTitle)
SELECT @view, @column, " + posval + ", @resourceName, @resourceFile, @title, @subtitle " + maxsel;

            // The insert and the identity query share this connection because SELECT @@IDENTITY
            // reports the last identity generated on the current connection.
            using (var conn = DatabaseFunctions.CreateConnection())
            {
                using (SqlCommand cmd = SqlHelper.GetTextCommand(sqlCmd))
                {
                    cmd.Parameters.AddWithValue("view", viewId);
                    cmd.Parameters.AddWithValue("column", column);
                    cmd.Parameters.AddWithValue("resourceName", resourceName);
                    cmd.Parameters.AddWithValue("resourceFile", resourceFile);
                    cmd.Parameters.AddWithValue("title", WebSecurityHelper.SanitizeHtml(title));
                    cmd.Parameters.AddWithValue("subtitle", WebSecurityHelper.SanitizeHtml(subtitle));
                    if (position.HasValue)
                    {
                        cmd.Parameters.AddWithValue("position", position.Value);
                    }
                    int rowsAffected = SqlHelper.ExecuteNonQuery(cmd, conn);
                    // Any other row count is logged and raised as InvalidOperationException, so
                    // the caller never receives an ID for an unconfirmed insert.
                    if (1 == rowsAffected)
                    {
                        // get ID
                        cmd.Parameters.Clear();
                        cmd.CommandText = "SELECT @@IDENTITY";
                        return Convert.ToInt32(SqlHelper.ExecuteScalar(cmd, conn));
                    }
                    else
                    {
                        myLog.ErrorFormat("Failure inserting new resource.  Rows affected: {0}", rowsAffected);
                        throw new InvalidOperationException("Failure creating new Resource record.");
                    }
                }
            }
        }

        /// <summary>
        /// Changes only this resource's position; other resources in the column are not shifted.
        /// </summary>
        public static void SetPosition(int position, int resourceId)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("UPDATE Resources SET Position=@position WHERE ResourceID=@id"))
            {
                cmd.Parameters.AddWithValue("position", position);
                cmd.Parameters.AddWithValue("id", resourceId);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Also moves the resource to another column, again without shifting its neighbours.
        /// </summary>
        public static void SetPosition(int position, int column, int resourceId)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("UPDATE Resources SET Position=@position, ViewColumn=@column WHERE ResourceID=@id"))
            {
                cmd.Parameters.AddWithValue("position", position);
                cmd.Parameters.AddWithValue("id", resourceId);
                cmd.Parameters.AddWithValue("column", column);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        public static void Delete(int resourceId)
        {
            // Property records for the resource are deleted before the resource row itself.
            ResourcePropertiesDAL.DeleteRecordsByResourceID(resourceId);
            using (SqlCommand cmd = SqlHelper.GetTextCommand("DELETE FROM Resources WHERE ResourceID=@id"))
            {
                cmd.Parameters.AddWithValue("id", resourceId);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Checks that the resource exists first, so a missing resource raises ArgumentException
        /// instead of updating nothing. Only the title and subtitle change; the view, column,
        /// position, name and file stay as stored.
        /// </summary>
        public static void Update(ResourceInfo resource)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT * FROM Resources WHERE ResourceID=@ResourceID"))
            {
                cmd.Parameters.AddWithValue("@ResourceID", resource.ID);
                bool found = false;
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        found = true;
                    }
                }

                if (!found)
                {
                    throw new ArgumentException(string.Format("Resource {0} does not exist and cannot be updated.", resource.ID));
                }
            }

            using (SqlCommand cmd = SqlHelper.GetTextCommand("UPDATE Resources SET ResourceTitle=@Title, ResourceSubTitle=@SubTitle WHERE ResourceID=@ResourceID"))
            {
                cmd.Parameters.AddWithValue("@ResourceID", resource.ID);
                cmd.Parameters.AddWithValue("@Title", WebSecurityHelper.SanitizeHtml(resource.Title));
                cmd.Parameters.AddWithValue("@SubTitle", WebSecurityHelper.SanitizeHtml(resource.SubTitle));
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }
        #endregion
    }
}
