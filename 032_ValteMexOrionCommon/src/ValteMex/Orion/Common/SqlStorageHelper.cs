using System;
using System.Collections.Generic;
using System.Globalization;

namespace ValteMex.Orion.Common
{
    /// <summary>
    /// Helpers for building SQL from stored values.
    /// </summary>
    public static class SqlStorageHelper
    {
        /// <summary>
        /// The IDs as comma-separated lists of at most chunkSize IDs each, for IN clauses; none for no IDs.
        /// </summary>
        public static IEnumerable<string> JoinIds(IEnumerable<int> ids, int chunkSize)
        {
            if (chunkSize < 1)
                throw new ArgumentOutOfRangeException("chunkSize");
            var chunk = new List<string>(chunkSize);
            foreach (int id in ids)
            {
                chunk.Add(id.ToString(CultureInfo.InvariantCulture));
                if (chunk.Count == chunkSize)
                {
                    yield return string.Join(",", chunk);
                    chunk.Clear();
                }
            }
            if (chunk.Count > 0)
                yield return string.Join(",", chunk);
        }
    }
}
