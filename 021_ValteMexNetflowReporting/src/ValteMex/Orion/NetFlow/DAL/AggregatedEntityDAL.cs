/*
 * Keeps a per-entity top count in global settings and reads the earliest and latest StartTime from
 * a per-entity aggregation table. Reading a count falls back to 10 when the name is empty or no
 * setting parses as an integer. Writing a count rejects bad input, skips unchanged values, saves
 * the setting, and can record an event that uses a localized entity name. The age queries return
 * DateTime.MaxValue or DateTime.MinValue on any failure, so callers get a boundary value instead
 * of an exception.
 */
using System;
using System.Data.SqlClient;
using log4net;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Strings;
using ValteMex.Orion.Common;
using ValteMex.Orion.NetFlow.Interfaces;

namespace ValteMex.Orion.NetFlow.DAL
{
    public class AggregatedEntityDAL : IAggregatedEntityDAL
    {
        private readonly Log _log = new Log("AggregatedEntityDAL");
        /// <summary>
        /// {0} is appended to the table name from the entity's string form, and {1} is the sort
        /// direction: ASC yields the oldest StartTime and DESC the newest.
        /// </summary>
        private const string BOUNDARY_TIME_QURY = @"SELECT TOP 1 StartTime 
FROM NetFlowTopXX{0}
ORDER BY StartTime {1}";
        private const int DEFAULT_ENTITIES_COUNT = 10;

        public int GetTopFlushingCountForEntity(string entityName)
        {
            var returnValue = DEFAULT_ENTITIES_COUNT;

            if (string.IsNullOrEmpty(entityName))
            {
                _log.ErrorFormat(
                    "IAggregatedEntityCountDAL.GetTopFlushingCountForEntity input parameter 'entityName' is null or empty, returning default value: {0}",
                    DEFAULT_ENTITIES_COUNT);
                return returnValue;
            }

            // On failure the out value is left at -1, or at 0 after a failed parse, so the default
            // has to be assigned again below.
            if (!TryGetCustomCounterValue(entityName, out returnValue))
            {
                _log.ErrorFormat(
                    "Custom top entity counters were enabled, but there was no setting for entity [{0}], returning default value: {1}",
                    entityName,
                    DEFAULT_ENTITIES_COUNT);
                returnValue = DEFAULT_ENTITIES_COUNT;
            }

            return returnValue;
        }

        public bool SetTopFlushingCountForEntity(string entityName, int value, bool logToEventLog)
        {
            return SetValue(entityName, value, logToEventLog);
        }

        public DateTime OldestEntityAge(AggregatedEntity entity)
        {
            var query = string.Format(BOUNDARY_TIME_QURY, entity, "ASC");

            try
            {
                using (var cmd = SqlHelper.GetTextCommand(query))
                {
                    // Any failure, including a result that is not a DateTime, goes to the catch
                    // below.
                    return (DateTime) SqlHelper.ExecuteScalar(cmd);
                }
            }
            catch (Exception exception)
            {
                _log.WarnFormat("Cannot obtain oldest entity age for entity [{0}]. Using the DateTime.MaxValue", entity);
                _log.DebugFormat("Exception during obtaining was:\n{0}", exception);
                return DateTime.MaxValue;
            }
        }

        public DateTime NewestEntityAge(AggregatedEntity entity)
        {
            var query = string.Format(BOUNDARY_TIME_QURY, entity, "DESC");

            try
            {
                using (var cmd = SqlHelper.GetTextCommand(query))
                {
                    return (DateTime)SqlHelper.ExecuteScalar(cmd);
                }
            }
            catch (Exception exception)
            {
                _log.WarnFormat("Cannot obtain newest entity age for entity [{0}]. Using the DateTime.MinValue", entity);
                _log.DebugFormat("Exception during obtaining was:\n{0}", exception);
                return DateTime.MinValue;
            }
        }

        private static bool TryGetCustomCounterValue(string entityName, out int value)
        {
            // -1 is only a placeholder, because int.TryParse overwrites it with 0 when parsing
            // fails. Callers must therefore check the return value, not the out value.
            value = -1;
            string valueAsString;

            if (GlobalSettingsDAL.TryGetGlobalSetting(Key(entityName), out valueAsString) &&
                int.TryParse(valueAsString, out value))
            {
                return true;
            }

            return false;
        }

        private bool SetValue(string entityName, int value, bool logToEventLog)
        {
            if (string.IsNullOrEmpty(entityName) || value <= 0)
            {
                _log.WarnFormat("Invalid Value or Entity Name. EntityName='{0}', Value='{1}'.", entityName, value);
                return false;
            }

            int oldValue;
            // The result is ignored on purpose: with no stored setting, oldValue is -1 or 0.
            // Neither can equal a value that passed the check above, which requires value > 0, so
            // a first save always proceeds.
            TryGetCustomCounterValue(entityName, out oldValue);

            if (oldValue == value)
            {
                return false;
            }

            // Only these three names are localized. Any other name appears unchanged in the event
            // text.
            var localizedEntityName =
                entityName == "Endpoints" ? Resources.NTALIBCODE_VB1_38 :
                entityName == "Applications" ? Resources.NTALIBCODE_VB1_22 :
                entityName == "Conversations" ? Resources.NTALIBCODE_VB1_32 :
                entityName;

            try
            {
                // Stored as text with an "int" type tag, and read back through int.TryParse in
                // TryGetCustomCounterValue.
                GlobalSettingsDAL.SetData(Key(entityName), value.ToString(), "int");
            }
            catch (Exception exception)
            {
                _log.ErrorFormat("Following exception thrown during saveing settings value [{0}] for entity [{1}]:\n{2}", value, entityName, exception);
                return false;
            }

            _log.WarnFormat("Updating Top entities to store for entitiy [{0}] from value [{1}] to value [{2}]", entityName, oldValue, value);

            if (logToEventLog)
            {
                // A failure to record the event is logged but does not undo the saved setting, so
                // the method still returns true.
                try
                {
                    EventsDAL.InsertEvent(NetFlowEventType.TopEntities,
                                          string.Format(Resources.NTALIBCODE_MM0_8, value, localizedEntityName));
                }
                catch (Exception exception)
                {
                    _log.ErrorFormat("Following exception thrown during logging to eventLog:\n{0}", exception);
                }
            }


            return true;
        }

        private static string Key(string entityName)
        {
            // For example, "Endpoints" gives "TopXXAggregationTopToFlushEndpoints". Reads and
            // writes both build the key here, so they always match.
            return string.Format("TopXXAggregationTopToFlush{0}", entityName);
        }
    }
}
