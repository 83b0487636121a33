/*
 * Declares the top-flushing count per entity, read and set by entity name string, plus lookups of
 * the oldest and newest age keyed by the AggregatedEntity enum.
 */
using System;

namespace ValteMex.Orion.NetFlow.Interfaces
{
	public enum AggregatedEntity
	{
		Applications,
		Conversations,
		Endpoints
	}

	public interface IAggregatedEntityDAL
	{
		int GetTopFlushingCountForEntity(string entityName);

		bool SetTopFlushingCountForEntity(string entityName, int value, bool logToEventLog);

		DateTime OldestEntityAge(AggregatedEntity entity);

		DateTime NewestEntityAge(AggregatedEntity entity);
	}
}
