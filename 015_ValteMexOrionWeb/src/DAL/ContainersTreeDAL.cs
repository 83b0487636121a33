/*
 * Builds query strings for the information service and returns DataTables that describe the nodes
 * of a container tree at three levels: statuses used by groups, the groups that have one status,
 * and the members of one container. Each overload without orderBy passes null to the overload that
 * takes it, and that overload uses PlainName when the value is empty and runs it through a regex
 * before putting it into the ORDER BY clause. All the queries share one proxy, created in the
 * constructor. The second and third levels rewrite the Name column of each returned row before
 * handing the table back.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;
using System.Linq;

using ValteMex.Orion.Common;
using ValteMex.Orion.Web.InformationService;
using ValteMex.Orion.Web.Helpers;
using ValteMex.Orion.Web.Containers;

namespace ValteMex.Orion.Web.DAL
{
	/// <summary>
    /// Container tree DAO
	/// </summary>
	public class ContainersTreeDAL
	{
        /// <summary>
        /// Accepts only word characters, dots, whitespace and commas, so a column list like
        /// "si.StatusName, PlainName" passes while text with quotes, semicolons or parentheses does
        /// not.
        /// </summary>
        private static readonly Regex SafeOrderBy = new Regex(@"^[\w\.\s,]+$");

        private InformationServiceProxy swis;
        public ContainersTreeDAL()
        {
            swis = InformationServiceProxy.CreateV3();
        }

        /// <summary>
        /// Falls back to PlainName instead of throwing, so "Name;" sorts by PlainName. All callers
        /// replace null and empty input before calling, so IsMatch never receives null here.
        /// </summary>
        private static string SanitizeOrderBy(string orderBy)
        {
            return SafeOrderBy.IsMatch(orderBy) ? orderBy : "PlainName";
        }

        public DataTable GetContainerStatusNodes(bool onlyRoot)
        {
            return GetContainerStatusNodes(null, onlyRoot);
        }

        public DataTable GetContainerStatusNodes(string orderBy, bool onlyRoot)
        {
            if (String.IsNullOrEmpty(orderBy))
            {
                orderBy = "PlainName";
            }
            else if (orderBy.Equals("Status", StringComparison.OrdinalIgnoreCase))
            {
                // "Status" is rewritten to the status name column of the joined StatusInfo table.
                orderBy = "si.StatusName";
            }
            orderBy = SanitizeOrderBy(orderBy);

            // DISTINCT reduces the join to one row per status that at least one group has, with
            // IDs such as "status-1" for status 1. When onlyRoot is set, the left join with the
            // null test keeps only groups that are not members of another group.
            return swis.Query(String.Format(@"SELECT DISTINCT 'status-' + ToString(si.StatusId) AS ID,
                     si.StatusName AS Name,
                     'Orion.Groups' AS Entity,
                     si.StatusId AS Status,
                     1 AS IsExpandable,
                     si.StatusName AS PlainName,
                     0 AS MyContainerID
            FROM Orion.StatusInfo si JOIN Orion.Groups c
            ON si.StatusId = c.Status
            {0}
            ORDER BY {1}",
            onlyRoot ? @"LEFT JOIN Orion.ContainerMembers mx 
                                        ON mx.MemberEntityType = 'Orion.Groups' 
                                        AND mx.MemberPrimaryID=c.ContainerID
                                      WHERE mx.MemberUri is null" : "",
            orderBy));
        }

        public DataTable GetContainerNodesByStatus(string status, bool onlyRoot)
        {
            return this.GetContainerNodesByStatus(status, null, onlyRoot);
        }

        public DataTable GetContainerNodesByStatus(string status, string orderBy, bool onlyRoot)
        {
            if (String.IsNullOrEmpty(orderBy))
            {
                orderBy = "PlainName";
            }
            orderBy = SanitizeOrderBy(orderBy);

            StringBuilder sql = new StringBuilder(@"SELECT C.InstanceType + '-' + ToString(C.ContainerID) AS ID, 
                     C.Name, 
                     C.DetailsUrl AS Url,
                     C.Description,
                     1 AS IsExpandable,
                     C.InstanceType AS Entity,
                     C.Status AS Status,
                     '' AS Definition,
                     C.Name AS PlainName,
                     C.ContainerID AS MyContainerID
            FROM Orion.Groups C
            ");

            if (onlyRoot)
            {
                sql.AppendLine(@"LEFT JOIN Orion.ContainerMembers mx ON mx.MemberEntityType = 'Orion.Groups' AND mx.MemberPrimaryID=C.ContainerID");
            }

            if (!string.IsNullOrEmpty(status))
            {
                // Convert.ToInt32 makes the status numeric, so text that is not a number throws a
                // FormatException before any query is sent.
                sql.AppendFormat(" WHERE C.Status = {0}", Convert.ToInt32(status));
            }

            if (onlyRoot)
            {
                // WHERE is used when no status clause was added, and AND otherwise, so the root
                // test and the status filter form one condition.
                string cond = String.IsNullOrEmpty(status) ? " WHERE " : " AND ";
                sql.Append(cond);
                sql.Append("mx.MemberUri is null");
            }

            sql.Append(" ORDER BY ").Append(orderBy);

            DataTable resultTable = swis.Query(sql.ToString());

            foreach (DataRow row in resultTable.Rows)
            {
                // Name becomes a link to the group's DetailsUrl, with the name text passed through
                // Escape. PlainName keeps the unchanged name.
                row["Name"] = String.Format(@"<a href=""{0}"">{1}</a>", row["Url"], ((string)row["Name"]).Escape());
            }
            return resultTable;
        }

        public DataTable GetContainerMembersNodes(int containerID)
        {
            return this.GetContainerMembersNodes(containerID, null);
        }

        public DataTable GetContainerMembersNodes(int containerID, string orderBy)
        {
            if (String.IsNullOrEmpty(orderBy))
            {
                orderBy = "PlainName";
            }
            orderBy = SanitizeOrderBy(orderBy);

            DataTable resultTable = swis.Query(String.Format(@"SELECT DISTINCT m.MemberEntityType + '-' + ToString(m.MemberPrimaryID) AS ID,
                     m.DisplayName AS Name,
                     m.MemberEntityType AS Entity,
                     m.Status AS Status,
                     m.MemberAncestorDisplayNames AS AncestorNames,
                     m.MemberAncestorDetailsUrls AS AncestorUrls,
                     1 AS IsExpandable,
                     m.DisplayName AS PlainName,
                     m.MemberPrimaryID AS MyContainerID
             FROM Orion.ContainerMembers m
             {0}
             ORDER BY {1}",
             (containerID > 0 ? String.Format(" WHERE m.ContainerID = {0}", containerID) : string.Empty),
             orderBy));

            foreach (DataRow row in resultTable.Rows)
            {
                // Members that are not groups become leaves, with IsExpandable and MyContainerID
                // both set to 0.
                if (!Convert.ToString(row["Entity"]).Equals("Orion.Groups"))
                {
                    row["MyContainerID"] = 0;
                    row["IsExpandable"] = 0;
                }

                // The cast requires AncestorNames and AncestorUrls to hold string arrays.
                // FullNameHelper builds the new Name from those two arrays.
                row["Name"] = FullNameHelper.GenerateFullName((string[])row["AncestorNames"], (string[])row["AncestorUrls"]);
            }
            return resultTable;
        }
    }
}
