/*
 * License-check figures for one element type: how many are managed now, how many there would be
 * after an import, the limit, and how far each count goes over that limit.
 */
using System;

namespace ValteMex.Orion.Core.Models.Discovery
{
    public class ElementLicenseInfo
    {
        public string Name { get; private set; }
        public int Count { get; private set; }
        public int MaxCount { get; private set; }
        public int ManagedCount {get; private set;}
        /// <summary>
        /// Example: Count 120 and MaxCount 100 give 20; at or under the limit the result is 0,
        /// never a negative value.
        /// </summary>
        public int ExceededBy { get
        {
            if (Count > MaxCount)
                return Count - MaxCount;
            return 0;
        } }
        public int ExceededByAlready { get
        {
            if (ManagedCount > MaxCount)
                return ManagedCount - MaxCount;
            return 0;
        } }

        /// <summary>
        /// Rejects a null or empty name and any negative count with an exception before anything is
        /// stored.
        /// </summary>
        public ElementLicenseInfo(string name, int managedCount, int countAfterImport, int maxCount)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            if (name == string.Empty)
                throw new ArgumentException("name is empty");

            if (managedCount < 0)
                throw new ArgumentException("managed count is less than zero");

            if (countAfterImport < 0)
                throw new ArgumentException("count is less than zero");

            if(maxCount < 0)
                throw new ArgumentException("maximal count is less than zero");

            Name = name;
            ManagedCount = managedCount;
            Count = countAfterImport;
            MaxCount = maxCount;
        }
    }
}
