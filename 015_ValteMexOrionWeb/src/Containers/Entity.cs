using System;
using System.Web;

namespace ValteMex.Orion.Web.Containers
{
    /// <summary>
    /// Entity used for splitting entity concatenated in the fullName
    /// </summary>
    public class Entity
    {
        /// <summary>
        /// The Uri
        /// </summary>
        public string Uri { get; set; }

        /// <summary>
        /// The name (as displayed in the fullname eg. YourApp.dll)
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The name with links (as displayed in the fullname eg. ValteMex.Applications.Data)
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// The name without links (as displayed in the fullname eg. ValteMex.Applications.Data)
        /// </summary>
        public string FullNameWithoutLinks { get; set; }

        /// <summary>
        /// The entity type, eg. Orion.Applications.Application or Orion.Applications.Folder
        /// </summary>
        public string EntityType { get; set; }

        /// <summary>
        /// The application status, eg. 3 (Up), 8 		0=Unknown 1=Up (OBSOLETE - use UP) 2=Down (OBSOLETE - use DOWN) 3=Up 4=Down 5=Critical 9=Unmanaged 10=Unreachable 12=Warning 14=InheritingFromParent 15=Misconfigured 16=External
        /// </summary>
        public int Status { get; set; }
    }
}
