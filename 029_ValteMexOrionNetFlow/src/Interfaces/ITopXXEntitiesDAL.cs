/*
 * Writes TopXX entity rows from a data reader into a named table, and deletes entities of one type
 * older than an hour threshold, in portions.
 */
using System;
using System.Data;
using Amib.Threading;
using ValteMex.Orion.NetFlow.TopXXProcessing;
using ValteMex.Orion.NetFlow.AutoFlushing;

namespace ValteMex.Orion.NetFlow.Interfaces
{
    public interface ITopXXEntitiesDAL
    {
        void FlushTopXXEntities(string tableName, IDataReader data);
        int DeleteOldEntities(EntityType entityType, int portionSize, int thresholdHoursAge, DateTime now);
    }
}
