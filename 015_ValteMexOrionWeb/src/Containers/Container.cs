/*
 * Builds a container object from a stored container record, looked up by a "C:<id>" string, by
 * numeric id, or from a model the caller already has. All three paths go through InitFromModel,
 * which copies the model into the shared Properties dictionary that the typed accessors read, and
 * then sets NetObjectID. If the lookup finds no record, it is reported as
 * ArgumentOutOfRangeException. Members are loaded from the data layer on first access and cached.
 * PassesLimitation lets a container through unless the limitation is based on groups.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Web.Containers
{
    /// <summary>
    /// Represents the container object
    /// </summary>
    public class Container : NetObject
    {
        public const string Prefix = "C";

        #region constructors
        public Container(string netObjectId)
        {
            // Uppercasing first lets "c:5" match Prefix. A value like "C:5:1" splits into three
            // parts and is rejected.
            string[] parts = netObjectId.ToUpperInvariant().Split(':');
            if (parts.Length != 2 || parts[0] != Prefix) 
            {
                throw new ArgumentException(ValteMex.Orion.Core.Strings.Resources.Containers_NetObjectId_improper_Container_format, "netObjectId");
            }

            int containerId;
            int.TryParse(parts[1], out containerId);

            try
            {
                // InitFromModel throws ArgumentNullException when the data layer returns no
                // record, and the catch below turns that into an out-of-range error on the
                // argument.
                InitFromModel(GetContainerModel(containerId));
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentOutOfRangeException("netObjectId", netObjectId, ValteMex.Orion.Core.Strings.Resources.Containers_NetObjectId_not_exists);
            }  
        }

        public Container(int id)
        {
            try
            {
                InitFromModel(GetContainerModel(id));
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentOutOfRangeException("id", id, ValteMex.Orion.Core.Strings.Resources.Containers_Id_not_exists);
            }  
        }

        public Container(ValteMex.Orion.Core.Common.Models.Container containerModel)
        {
            InitFromModel(containerModel);
        }

        /// <summary>
        /// Every constructor ends here, so each key read by the accessors below is always set
        /// before any accessor can run.
        /// </summary>
        private void InitFromModel(ValteMex.Orion.Core.Common.Models.Container containerModel)
        {
            if (containerModel == null)
            {
                throw new ArgumentNullException("containerModel");
            }

            Properties["Id"] = containerModel.Id;
            Properties["Name"] = containerModel.Name;
            // Caption holds the same value as Name.
            Properties["Caption"] = containerModel.Name;
            Properties["Status"] = ValteMex.Shared.StatusInfo.GetStatus(containerModel.Status);
            Properties["Owner"] = containerModel.Owner;
            Properties["Description"] = containerModel.Description;
            Properties["DetailsUrl"] = containerModel.DetailsUrl;
            Properties["Frequency"] = containerModel.Frequency;
            Properties["Entity"] = containerModel.Entity;
            Properties["StatusCalculator"] = (ValteMex.Shared.EvaluationMethod) containerModel.StatusCalculator;

            // This has to run after Properties["Id"] is set, because CreateNetObjectID reads Id.
            // For example, Id 5 gives "C:5".
            NetObjectID = CreateNetObjectID();
        }

        private ValteMex.Orion.Core.Common.Models.Container GetContainerModel(int id)
        {
            ValteMex.Orion.Web.DAL.ContainersDAL dal = new ValteMex.Orion.Web.DAL.ContainersDAL();
            ValteMex.Orion.Core.Common.Models.Container result = dal.GetContainer(id);
            return result;
        }
        #endregion

        #region properties and accessors
        
        public int Id
        {
            // The casts unbox the values stored by InitFromModel, so each stored value must have
            // exactly the accessor's type.
            get { return (int)Properties["Id"]; }
        }

        public override string Name
        {
            get { return (string)Properties["Name"]; }
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public ValteMex.Shared.StatusInfo Status
        {
            get { return (ValteMex.Shared.StatusInfo)Properties["Status"]; }
            private set { Properties["Status"] = value; }
        }

        public int Frequency
        {
            get { return (int)Properties["Frequency"]; }
        }

        public string Owner
        {
            get { return (string)Properties["Owner"]; }
        }

        public string Description
        {
            get { return (string)Properties["Description"]; }
        }

        public string DetailsUrl
        {
            get { return (string)Properties["DetailsUrl"]; }
        }

        public string Entity
        {
            get { return (string)Properties["Entity"]; }
        }

        public ValteMex.Shared.EvaluationMethod StatusCalculator
        {
            get { return (ValteMex.Shared.EvaluationMethod)Properties["StatusCalculator"]; }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Gets the containers list.
        /// </summary>
        /// <returns>IEnumerable&lt;NetObject&gt;</returns>
        public static IEnumerable<NetObject> GetAllObjects()
        {
            List<NetObject> containers = new List<NetObject>();
            // The loop below reads column 0 as the container id, so the first column of Containers
            // must be an int id.
            String sql = "SELECT * FROM Containers ORDER BY Name";

            using (System.Data.SqlClient.SqlCommand myCommand = Orion.Common.SqlHelper.GetTextCommand(sql))
            using (IDataReader dReader = ValteMex.Orion.Common.SqlHelper.ExecuteReader(myCommand))
            {
                // Each row calls the int constructor, which runs another data-layer lookup, so a
                // table of n containers takes n+1 queries. Rows come back in Name order.
                while (dReader.Read())
                    containers.Add((NetObject) new Container(dReader.GetInt32(0)));
            }

            // After every container is built, Limitation.Filter trims the list.
            return Limitation.Filter(containers);
        }

        /// <summary>
        /// Gets a value indicating whether this instance passes the specified limit.
        /// </summary>
        /// <param name="limit">The limit.</param>
        /// <returns>
        /// 	<c>true</c> if [passes limitation] [the specified limit]; otherwise, <c>false</c>.
        /// </returns>
        public override bool PassesLimitation(Limitation limit)
        {
            // A null limitation, or any limitation not based on Orion.Groups, lets the container
            // through. Only a group limitation can exclude it.
            if (limit == null) return true;
            if (limit.Type.TableName.Equals("Orion.Groups", StringComparison.InvariantCultureIgnoreCase))
            {
                // The container passes only if its own NetObjectID, for example "C:5", is among
                // the limitation's ids. The match ignores case.
                foreach (string netObjectID in limit.GetNetObjectIDs())
                {
                    if (NetObjectID.Equals(netObjectID, StringComparison.InvariantCultureIgnoreCase))
                        return true;
                }
                return false;
            }
            return true;
        }
        #endregion

        #region container members
        /// <summary>
        /// One log instance is shared by all containers.
        /// </summary>
        private static ValteMex.Logging.Log log = new ValteMex.Logging.Log();
        private List<ContainerMember> members;
        public IList<ContainerMember> Members
        {
            get
            {
                // Members is loaded once, on first access. Later reads return the same cached list
                // and do not query again.
                if (members == null)
                    LoadMembers();
                return members;
            }
        }

        public IList<ContainerMember> ItemsWithProblems
        {
            // Each access builds a new list, in Members order, of every member whose status is
            // anything other than UP.
            get { return Members.Where(m => m.Status.StatusId != (int)ValteMex.Shared.OrionStatusCodes.UP).ToList(); }
        }

        #endregion

        #region private methods
        private String CreateNetObjectID()
        {
            return String.Format("{0}:{1}", Prefix, Id);
        }

        private void LoadMembers()
        {
            ValteMex.Orion.Web.DAL.ContainersDAL dal = new ValteMex.Orion.Web.DAL.ContainersDAL();
            // A fresh list is assigned before the loop, so even a container with no members leaves
            // members non-null, and it will not be loaded again.
            this.members = new List<ContainerMember>();
            foreach(var member in dal.GetMembers(Id))
            {
                try
                {
                    // A member whose ContainerMember constructor throws InvalidOperationException
                    // is logged by its entity type and left out, so Members can hold fewer items
                    // than the data layer returned.
                    this.members.Add(new ContainerMember(member));
                }
                catch(System.InvalidOperationException)
                {
                    log.ErrorFormat("Container member {0} is unsupported.", member.MemberEntityType);
                }
            }
        }

        #endregion
    }
}
