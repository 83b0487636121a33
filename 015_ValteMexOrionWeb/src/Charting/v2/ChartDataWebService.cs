/*
 * Web service base that loads time-series chart data for each net object with a SQL query and
 * returns sampled series. For each requested id it runs the limited SQL with NetObjectId,
 * StartTime and EndTime parameters through GetData, which reads column 0 as the date and one value
 * column per series tag. Each series is then sampled to the request's sample size, with optional
 * percentile and trend series, and a sum over the main series can follow. When several ids are
 * requested, display labels come from a SWQL query through the information service.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web.Services;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Web.InformationService;

namespace ValteMex.Orion.Web.Charting.v2
{
    public class ChartDataWebService : WebService
    {
        private static Log _log = new Log();

        /// <summary>
        /// Single-series form: passing a null secondary tag makes GetData read only one value
        /// column.
        /// </summary>
        protected ChartDataResults SimpleLoadData(ChartDataRequest request, DateRange dateRange, string dataSql, string labelNamesSwql, DateTimeKind dateFormatInDatabase, string mainSeriesTag)
        {
            return SimpleLoadData(request, dateRange, dataSql, labelNamesSwql, dateFormatInDatabase, mainSeriesTag, null);
        }

        protected ChartDataResults SimpleLoadData(ChartDataRequest request, DateRange dateRange, string dataSql, string labelNamesSwql, DateTimeKind dateFormatInDatabase, string mainSeriesTag, string secondarySeriesTag)
        {
            // The query text is passed through Limitation.LimitSQL once and reused for every id.
            var sql = Limitation.LimitSQL(dataSql);
            var results = new List<DataSeries>();
            Dictionary<string, string> labelsByNetObjectId = null;
            // Labels are looked up only when several objects share the chart; a single object
            // keeps a null label.
            if (request.NetObjectIds.Length > 1)
            {
                labelsByNetObjectId = LoadDisplayNameLookup(request.NetObjectIds, labelNamesSwql);
            }

            foreach (var netObjectId in request.NetObjectIds)
            {
                string label = null;
                if (labelsByNetObjectId != null)
                {
                    // Ids missing from the lookup keep a null label.
                    labelsByNetObjectId.TryGetValue(netObjectId, out label);
                }
                var parameters = new[] { new SqlParameter("NetObjectId", netObjectId), new SqlParameter("StartTime", dateRange.StartDate), new SqlParameter("EndTime", dateRange.EndDate) };

                List<DataSeries> allDataSeries;
                if (string.IsNullOrEmpty(secondarySeriesTag))
                {
                    allDataSeries = GetData(sql, parameters, dateFormatInDatabase, netObjectId, mainSeriesTag);
                }
                else
                {
                    allDataSeries = GetData(sql, parameters, dateFormatInDatabase, netObjectId, mainSeriesTag, secondarySeriesTag);
                }
                // GetData returns one series per tag in tag order, so index 0 is the main series
                // and index 1 the secondary one.
                var mainSeries = allDataSeries[0];
                mainSeries.Label = label;
                var mainSampledSeries = mainSeries.CreateSampledSeries(dateRange, request.SampleSizeInMinutes, SampleMethod.Average);
                results.Add(mainSampledSeries);

                if (!string.IsNullOrEmpty(secondarySeriesTag))
                {
                    var secondarySeries = allDataSeries[1];
                    secondarySeries.Label = label;
                    var secondarySampledSeries = secondarySeries.CreateSampledSeries(dateRange, request.SampleSizeInMinutes, SampleMethod.Average);
                    results.Add(secondarySampledSeries);
                }

                // Percentile and trend are computed from the raw main series, not the sampled one,
                // and only when it has data; the percentile series is laid on the sampled dates.
                if (request.Calculate95thPercentile && mainSeries.HasData)
                    results.Add(mainSeries.CreatePercentileSeries(mainSampledSeries.Dates));
                if (request.CalculateTrendLine && mainSeries.HasData)
                    results.Add(mainSeries.CreateTrendSeries(dateRange, request.SampleSizeInMinutes));
            }

            // The sum takes only series whose TagName equals mainSeriesTag, one per object.
            if (request.CalculateSum)
                results.Add(DataSeries.CreateSumSeries(results.Where(x => x.TagName == mainSeriesTag)));


            return new ChartDataResults(results);
        }

        /// <summary>
        /// Same flow, but the query must return average, min and max columns after the date. Min
        /// and max are sampled with Min and Max and merged into one range series under
        /// minMaxSeriesTag.
        /// </summary>
        protected ChartDataResults SimpleLoadMinMaxAvgData(ChartDataRequest request, DateRange dateRange, string dataSql, string labelNamesSwql, DateTimeKind dateFormatInDatabase, string averageSeriesTag, string minMaxSeriesTag)
        {
            var sql = Limitation.LimitSQL(dataSql);
            var results = new List<DataSeries>();
            Dictionary<string, string> labelsByNetObjectId = null;
            if (request.NetObjectIds.Length > 1)
            {
                labelsByNetObjectId = LoadDisplayNameLookup(request.NetObjectIds, labelNamesSwql);
            }

            foreach (var netObjectId in request.NetObjectIds)
            {
                string label = null;
                if (labelsByNetObjectId != null)
                {
                    labelsByNetObjectId.TryGetValue(netObjectId, out label);
                }
                var parameters = new[] { new SqlParameter("NetObjectId", netObjectId), new SqlParameter("StartTime", dateRange.StartDate), new SqlParameter("EndTime", dateRange.EndDate) };

                // The "min" and "max" tags only name the intermediate series, which are combined
                // below.
                var allDataSeries = GetData(sql, parameters, dateFormatInDatabase, netObjectId, averageSeriesTag, "min", "max");
                var avgSeries = allDataSeries[0];
                var minSeries = allDataSeries[1];
                var maxSeries = allDataSeries[2];

                avgSeries.Label = label;
                minSeries.Label = label;
                maxSeries.Label = label;

                var avgSampledSeries = avgSeries.CreateSampledSeries(dateRange, request.SampleSizeInMinutes, SampleMethod.Average);
                var minSampledSeries = minSeries.CreateSampledSeries(dateRange, request.SampleSizeInMinutes, SampleMethod.Min);
                var maxSampledSeries = maxSeries.CreateSampledSeries(dateRange, request.SampleSizeInMinutes, SampleMethod.Max);
                var minMaxSeries = DataSeries.CombineMinMaxSeries(minSampledSeries, maxSampledSeries, minMaxSeriesTag);
                results.AddRange(new[] { avgSampledSeries, minMaxSeries });
                if (request.Calculate95thPercentile && avgSeries.HasData)
                    results.Add(avgSeries.CreatePercentileSeries(avgSampledSeries.Dates));
                if (request.CalculateTrendLine && avgSeries.HasData)
                    results.Add(avgSeries.CreateTrendSeries(dateRange, request.SampleSizeInMinutes));
            }

            if (request.CalculateSum)
                results.Add(DataSeries.CreateSumSeries(results.Where(x => x.TagName == averageSeriesTag)));


            return new ChartDataResults(results);
        }

        /// <summary>
        /// Column 0 of the reader is the date, read according to the database's DateTimeKind, and
        /// columns 1 to n map to seriesTags in order. NULL values add no point, so series can have
        /// gaps but never zero-filled points. The command and the reader are disposed when reading
        /// ends.
        /// </summary>
        protected List<DataSeries> GetData(string sql, IEnumerable<SqlParameter> parameters, DateTimeKind dateFormatInDatabase, string netObjectId, params string[] seriesTags)
        {
            using (var cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddRange(parameters.ToArray());

                using (var dataReader = SqlHelper.ExecuteReader(cmd))
                {
                    int numberOfSeriesTags = seriesTags.Length;
                    var results = new List<DataSeries>(numberOfSeriesTags);
                    for (int s = 0; s < numberOfSeriesTags; s++)
                    {
                        results.Add(new DataSeries { TagName = seriesTags[s], NetObjectId = netObjectId });
                    }

                    while (dataReader.Read())
                    {
                        var date = DatabaseFunctions.GetDateTime(dataReader, 0, dateFormatInDatabase);

                        int col = 1;
                        for (int s = 0; s < numberOfSeriesTags; s++)
                        {
                            DataPoint point = null;

                            var value = dataReader[col];
                            if (value != null && !Convert.IsDBNull(value))
                            {
                                point = DataPoint.CreatePoint(date, Convert.ToDouble(value));
                            }                            

                            col++;

                            if (point != null) results[s].AddPoint(point);
                        }
                    }

                    return results;
                }
            }
        }

        protected Dictionary<string, string> LoadDisplayNameLookup(string[] netObjectIds, string labelNamesSwql)
        {
            var queryParameters = new Dictionary<string, object>();
            var parameterNames = new List<string>();
            for (int i = 0; i < netObjectIds.Length; i++)
            {
                parameterNames.Add("@id" + i);
                queryParameters["id" + i] = netObjectIds[i];
            }
            var netObjectIdsForInFilter = string.Join(",", parameterNames.ToArray());
            var sql = string.Format(labelNamesSwql, netObjectIdsForInFilter);
            using (var infoService = InformationServiceProxy.CreateV3())
            {
                var tableResults = infoService.Query(sql, queryParameters);
                var labelsByNetObjectId = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (DataRow row in tableResults.Rows)
                {
                    var netObjectId = row[0].ToString();
                    labelsByNetObjectId[netObjectId] = row[1].ToString();
                }

                return labelsByNetObjectId;
            }            
        }
    }
}
