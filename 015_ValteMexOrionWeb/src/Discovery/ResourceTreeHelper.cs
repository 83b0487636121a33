/*
 * Stores ResourceTreeInfo records by Guid in the current HTTP session, so each user session has
 * its own set. The static methods all go through one private instance, whose syncRoot lock keeps
 * add, remove and get from running at the same time across threads. The session dictionary is
 * created on first access, and every call needs a current HTTP context with session state.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Web;
using System.Web.Services;

namespace ValteMex.Orion.Web.Discovery
{
    public class ResourceTreeHelper
    {
        #region Members

        private const string ResourceTreeHelperDataSessionKey = "ResourceTreeHelper_Data";

        #endregion

        #region Properties

        /// <summary>
        /// Creates the dictionary in session on first use. It throws NullReferenceException when
        /// there is no HTTP context or no session, for example outside a request.
        /// </summary>
        private Dictionary<Guid, ResourceTreeInfo> Infos
        {
            get
            {
                if (HttpContext.Current == null)
                {
                    throw new NullReferenceException("Unable to get current HTTP context");
                }

                if (HttpContext.Current.Session == null)
                {
                    throw new NullReferenceException("Unable to get session from current HTTP context");
                }

                if (HttpContext.Current.Session[ResourceTreeHelperDataSessionKey] == null)
                {
                    HttpContext.Current.Session[ResourceTreeHelperDataSessionKey] = new Dictionary<Guid, ResourceTreeInfo>();
                }

                return (Dictionary<Guid, ResourceTreeInfo>)HttpContext.Current.Session[ResourceTreeHelperDataSessionKey];
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Assigning through the indexer replaces any record with the same id instead of throwing,
        /// so repeated calls keep only the latest info.
        /// </summary>
        public static ResourceTreeInfo AddOrReplaceResourceTreeInfo(Guid infoId, IPAddress ip, string objectSubType, int engineId)
        {
            lock (instance.syncRoot)
            {
                ResourceTreeInfo info = new ResourceTreeInfo(infoId) {
                    IP = ip,
                    ObjectSubType = objectSubType,
                    EngineId = engineId
                };

                instance.Infos[infoId] = info;

                return info;
            }
        }

        /// <summary>
        /// Stores an empty sub-type.
        /// </summary>
        public static ResourceTreeInfo AddOrReplaceResourceTreeInfo(Guid infoId, IPAddress ip, int engineId)
        {
            return AddOrReplaceResourceTreeInfo(infoId, ip, string.Empty, engineId);
        }

        public static void RemoveResourceTreeInfo(Guid infoId)
        {
            lock (instance.syncRoot)
            {
                // An unknown id is ignored.
                if (instance.Infos.ContainsKey(infoId))
                {
                    instance.Infos.Remove(infoId);
                }
            }
        }

        public static ResourceTreeInfo GetResourceTreeInfo(Guid infoId)
        {
            lock (instance.syncRoot)
            {
                // Returns null when no record has this id.
                if (instance.Infos.ContainsKey(infoId))
                {
                    return instance.Infos[infoId];
                }
                return null;
            }
        }


        private readonly object syncRoot = new object();
        /// <summary>
        /// The single instance whose lock all static methods share.
        /// </summary>
        private static readonly ResourceTreeHelper instance = new ResourceTreeHelper();

        #endregion
    }
}
