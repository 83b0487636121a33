/*
 * Holds the latest result tree and progress reported for one discovery job, optionally tied to a
 * node, so that other threads can read them. ResultTree and Progress are read and written under
 * one shared lock, so each access sees a whole reference. JobId, nodeId and the creation time are
 * set in the constructor and read without locking. Age reports how long ago the item was created.
 */
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Discovery;
using System;

namespace ValteMex.Orion.Core.Discovery
{
    public class DiscoveryResultItem
    {
        #region Private Fields

        private readonly object syncRoot = new object();

        /// <summary>
        /// Internal rather than private, so code in the same assembly can reset it and restart Age;
        /// both here and in Age the local DateTime.Now is used.
        /// </summary>
        internal DateTime timeOfCreation;

        private DiscoveredObjectTree resultTree;

        private OrionDiscoveryJobProgressInfo progress;

        #endregion Private Fields

        #region Public Constructors

        public DiscoveryResultItem(Guid jobId, int? nodeId)
        {
            this.JobId = jobId;
            this.nodeId = nodeId;
            this.resultTree = null;
            this.progress = null;
            this.timeOfCreation = DateTime.Now;
        }

        #endregion Public Constructors

        #region Public Properties

        public Guid JobId { get; private set; }
        public int? nodeId { get; private set; }

        /// <summary>
        /// Recomputed on each read, so it grows between calls.
        /// </summary>
        public TimeSpan Age
        {
            get
            {
                return DateTime.Now - this.timeOfCreation;
            }
        }

        public DiscoveredObjectTree ResultTree
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.resultTree;
                }
            }
            set
            {
                lock (this.syncRoot)
                {
                    this.resultTree = value;
                }
            }
        }

        public OrionDiscoveryJobProgressInfo Progress
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.progress;
                }
            }
            set
            {
                lock (this.syncRoot)
                {
                    this.progress = value;
                }
            }
        }

        #endregion Public Properties
    }
}
