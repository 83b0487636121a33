using System;
using System.Data;

namespace ValteMex.Orion.Web.Dependencies
{
    /// <summary>
    /// The status of the parent or the child of a dependency, as the status query of
    /// <see cref="DependencyUIItem.GetDependencyUiStatusQuery"/> returns it.
    /// </summary>
    public class DependencyUIStatusItem
    {
        public int Status { get; set; }
        public string DetailsUrl { get; set; }
        public string DisplayName { get; set; }
        public string Uri { get; set; }

        /// <summary>
        /// The entity (InstanceType) of the object.
        /// </summary>
        public string Entity { get; set; }

        /// <summary>
        /// One row of the status query (Status, DetailsUrl, DisplayName, Uri, InstanceType).
        /// </summary>
        public static DependencyUIStatusItem PopulateDependecyStatusInformation(DataRow row)
        {
            return new DependencyUIStatusItem
            {
                Status = row["Status"] is DBNull ? 0 : Convert.ToInt32(row["Status"]),
                DetailsUrl = row["DetailsUrl"].ToString(),
                DisplayName = row["DisplayName"].ToString(),
                Uri = row["Uri"].ToString(),
                Entity = row["InstanceType"].ToString()
            };
        }
    }
}
