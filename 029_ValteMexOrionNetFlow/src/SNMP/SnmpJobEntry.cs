using System;

namespace ValteMex.Orion.NetFlow.SNMP
{
    /// <summary>
    /// Represents one SNMP job data entry used for communication with NetFlow Dataflow component.
    /// </summary>
    public class SnmpJobEntry
    {
        /// <summary>
        /// Globally unique identifier. This value is mainly for debugging purposes.
        /// <exception cref="System.ArgumentException">If empty Guid is passed.</exception>
        /// </summary>
        public Guid Guid
        {
            get;
            private set;
        }

        /// <summary>
        /// NodeID property.
        /// </summary>
        public int NodeId
        {
            get;
            private set;
        }

        /// <summary>
        /// EngineID property.
        /// </summary>
        public int EngineId
        {
            get;
            private set;
        }

        /// <summary>
        /// JobTypeID property.
        /// </summary>
        public int JobTypeId
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SnmpJobEntry"/> class.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <param name="nodeId">The ID of the Node this object refers to.</param>
        /// <param name="engineId">The engine ID.</param>
        /// <param name="jobTypeId">The ID of the associated job type.</param>
        public SnmpJobEntry(Guid guid, int nodeId, int engineId, int jobTypeId)
        {
            // An empty GUID is rejected with ArgumentException; the other IDs are not checked.
            if (guid == Guid.Empty)
                throw new ArgumentException("Guid must not be empty.");

            Guid = guid;
            NodeId = nodeId;
            JobTypeId = jobTypeId;
            EngineId = engineId;
        }
    }
}
