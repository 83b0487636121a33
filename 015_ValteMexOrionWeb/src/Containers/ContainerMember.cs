/*
 * Wraps a core container-member model in a web-side object. The model constructor copies the name,
 * ID, entity type and names, URI and ancestor arrays, and converts the model's status through
 * StatusInfo.GetStatus. The default constructor only sets a not-evaluated status. FullName and
 * Container are worked out on first read and then cached. Container is built from the stored
 * model's ContainerID, so it stays null after the default constructor unless a value is assigned.
 */
using ValteMex.Shared;

namespace ValteMex.Orion.Web.Containers
{
    /// <summary>
    /// A Container Member could be a Node or Interface. 
    /// </summary>
    public class ContainerMember
    {
        #region Constructors

        public ContainerMember()
        {
            // initialize the Status property as Not Evaluated in the default constructor
            Status = StatusInfo.NotEvaluatedStatus;
        }

        /// <summary>
        /// Keeps the model reference so the Container getter can read its ContainerID later, long
        /// after construction.
        /// </summary>
        public ContainerMember(ValteMex.Orion.Core.Common.Models.ContainerMember model)
        {
            this.model = model;
            Name = model.Name;
            MemberPrimaryID = model.MemberPrimaryID;
            this.Entity = model.MemberEntityType;
            this.Entity = model.MemberEntityType;          
            MemberUri = model.MemberUri;
            Status = StatusInfo.GetStatus(model.Status);
            AncestorDetailsUrls = model.MemberAncestorDetailsUrls;
            AncestorDisplayNames = model.MemberAncestorDisplayNames;
            EntityName = model.EntityName;
            EntityNamePlural = model.EntityNamePlural;
        }
        #endregion

        public int MemberPrimaryID { get; set; }

        public string Name { get; set; }

        public StatusInfo Status { get; set; }

        public string MemberUri { get; set; }

        public string Entity { get; set; }

        public string EntityName { get; set; }

        public string EntityNamePlural { get; set; }

        public string[] AncestorDisplayNames { get; set; }

        public string[] AncestorDetailsUrls { get; set; }
        

        #region Full Name
        private string fullName;
        /// <summary>
        /// Built once by FullNameHelper from the ancestor names and URLs. A later change to those
        /// arrays is not reflected. Assigning null makes the next read build it again from the
        /// current arrays.
        /// </summary>
        public string FullName
        {
            get
            {
                if (fullName == null)
                    fullName = FullNameHelper.GenerateFullName(AncestorDisplayNames,
                         AncestorDetailsUrls);
                return fullName;
            }
            set { fullName = value; }
        }
        #endregion

        #region Container Property

        private ValteMex.Orion.Core.Common.Models.ContainerMember model;
        private Container container;

        public Container Container
        {
            get
            {
                // Without a model there is no ContainerID to build from, so the getter returns
                // whatever was assigned, possibly null.
                if (container == null && model != null)
                    container = new Container(model.ContainerID);
                return container;
            }
            set { container = value; }
        }

        #endregion
    }
}
