using System;
using System.Data.SqlClient;

namespace ValteMex.Orion.NetFlow.Interfaces
{
    /// <summary>
    /// Abstraction for setting and getting max flush count for aggregated
    /// entities.
    /// </summary>
    public interface IAggregatedEntityDAL
    {
        /// <summary>
        /// Get TopFlushingCount for the single entitiy of the asked type.
        /// </summary>
        int GetTopFlushingCountForEntity(string entityName);

        /// <summary>
        /// Set TopFlushingCount for the single entity of the asked type.
        /// </summary>
        bool SetTopFlushingCountForEntity(string entityName, int value, bool logToEventLog);

        /// <summary>
        /// Get min entity age
        /// </summary>
        DateTime OldestEntityAge(AggregatedEntity entity);

        /// <summary>
        /// Get max entity age
        /// </summary>
        DateTime NewestEntityAge(AggregatedEntity entity);
    }

    public enum AggregatedEntity
    {
        /// <summary>
        /// Kinds of aggregated data whose flush counts and ages are tracked.
        /// </summary>
        Applications,
        Conversations,
        Endpoints
    }
}
