/*
 * Looks up one v2 chart definition by name in the ChartSettings table and maps the matching row
 * onto a ChartSettings object, or returns null when no row matches. The using blocks dispose the
 * command and the reader whether the lookup returns a result or not.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Web.Charting.v2
{
    /// <summary>
    /// Reads v2 chart definitions from the ChartSettings table.
    /// </summary>
    public class ChartSettingsDAL
    {
        /// <summary>
        /// The settings of the named chart, or null when no such chart is stored.
        /// </summary>
        public ChartSettings GetChartSettings(string chartName)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand(
                "SELECT ChartName, DataUrl, ChartOptions, LegendUserControl, HelpLinkFragment, ChartRenderingEventHandler FROM ChartSettings WHERE ChartName = @ChartName"))
            {
                // The chart name is passed as a SQL parameter rather than concatenated into the
                // query text.
                cmd.Parameters.AddWithValue("@ChartName", chartName);
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    // Only the first row is read; any further rows with the same name are ignored.
                    if (!reader.Read())
                        return null;
                    return new ChartSettings
                    {
                        ChartName = DatabaseFunctions.GetString(reader, "ChartName"),
                        DataUrl = DatabaseFunctions.GetString(reader, "DataUrl"),
                        ChartOptions = DatabaseFunctions.GetString(reader, "ChartOptions"),
                        LegendUserControl = DatabaseFunctions.GetString(reader, "LegendUserControl"),
                        HelpLinkFragment = DatabaseFunctions.GetString(reader, "HelpLinkFragment"),
                        ChartRenderingEventHandler = DatabaseFunctions.GetString(reader, "ChartRenderingEventHandler")
                    };
                }
            }
        }
    }
}
