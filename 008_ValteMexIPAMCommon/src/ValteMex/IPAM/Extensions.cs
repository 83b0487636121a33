using System;
using System.Collections.Generic;

namespace ValteMex.IPAM
{
    /// <summary>
    /// Extension methods
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Split a List of items into batches of a specified maximum size
        /// </summary>
        public static List<List<T>> GetBatches<T> (this List<T> items, int batchSize)
        {
            // An empty first batch is added up front, so an empty input yields one empty batch
            // rather than an empty list.
            var result = new List<List<T>>();
            var newBatch = new List<T>();
            result.Add(newBatch);

            foreach (T item in items)
            {
                // A new batch starts only when an item is about to overflow the current one, so no
                // trailing empty batch appears. Example: 5 items with size 2 give [2, 2, 1]. A
                // size of 0 or less puts each item in its own batch after the initial empty one.
                if (newBatch.Count >= batchSize)
                {
                    newBatch = new List<T>();
                    result.Add(newBatch);
                }

                newBatch.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Returns the first element of a sequence and removes it.
        /// </summary>
        /// <typeparam name="TSource">The type of the elements of source.</typeparam>
        /// <param name="source">The sequence to return the first element of.</param>
        /// <returns>The first element of the sequence.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is null.</exception>
        /// <exception cref="InvalidOperationException">The source sequence is empty.</exception>
        public static TSource Pop<TSource>(this List<TSource> source)
        {
            if (source == null)
                throw new ArgumentNullException();

            if (source.Count < 1)
                throw new InvalidOperationException();

            // RemoveAt(0) shifts every remaining element, so each Pop costs time in proportion to
            // the list length.
            TSource result = source[0];
            source.RemoveAt(0);
            return result;
        }
    }
}
