using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.DALs
{
    public interface IPollersDAL
    {
        /// <summary>
        /// The object's pollers whose type is LIKE one of the patterns (all of them when none is given).
        /// </summary>
        IEnumerable<PollerAssignment> GetNetObjectPollers(string netObjectType, int netObjectId, params string[] pollerTypePatterns);

        void Insert(string netObjectType, int netObjectId, params string[] pollerTypes);

        /// <summary>
        /// Deletes the object's pollers whose type is LIKE one of the patterns (all of them when none is given).
        /// </summary>
        void Delete(string netObjectType, int netObjectId, params string[] pollerTypePatterns);
    }
}
