using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using ValteMex.Orion.Web.DAL;

namespace ValteMex.Orion.Web.Containers
{
    public static class ContainerHelper
    {
        private const int DefaultMaxExpressionsInMemberQuery = 100;
        private static readonly Regex DateLiteral = new Regex(@"'(?<value>\d{1,4}[-/.]\d{1,2}[-/.]\d{1,4}(?:[ T]\d{1,2}:\d{2}(?::\d{2})?(?:\s*[AaPp][Mm])?)?)'", RegexOptions.Compiled);

        /// <summary>
        /// The filter with each quoted date and time, which users write in their local time, turned
        /// into UTC as the information service stores it ('yyyy-MM-ddTHH:mm:ss').
        /// </summary>
        public static string ConvertLocalTimeToUtcInExpression(string expression)
        {
            return DateLiteral.Replace(expression, m =>
            {
                DateTime local;
                if (!DateTime.TryParse(m.Groups["value"].Value, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out local))
                    return m.Value;
                return "'" + local.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + "'";
            });
        }

        /// <summary>
        /// How many member expressions one query may hold: the web setting
        /// "MaxExpressionsInMemberQuery", else 100.
        /// </summary>
        public static int GetMaxExpressionsInMemberQuery()
        {
            int value;
            return int.TryParse(WebSettingsDAL.Get("MaxExpressionsInMemberQuery", null), out value) && value > 0
                ? value
                : DefaultMaxExpressionsInMemberQuery;
        }

        /// <summary>
        /// The items in runs of at most batchSize, in order.
        /// </summary>
        public static IEnumerable<List<T>> GetBatches<T>(IEnumerable<T> items, int batchSize)
        {
            var batch = new List<T>(batchSize);
            foreach (T item in items)
            {
                batch.Add(item);
                if (batch.Count == batchSize)
                {
                    yield return batch;
                    batch = new List<T>(batchSize);
                }
            }
            if (batch.Count > 0)
                yield return batch;
        }
    }
}
