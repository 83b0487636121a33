/*
 * Holds the resources of a view and finds them by ID or by column; column and range queries first
 * sort the list in place using ResourceInfo's ordering.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Collections;

namespace ValteMex.Orion.Web
{
	public class ResourceInfoCollection : List<ResourceInfo>
	{
        /// <summary>
        /// This indexer has the same signature as List's positional indexer and hides it. Through
        /// this type, [n] finds the resource whose ID is n and throws KeyNotFoundException if none
        /// matches, whereas FindByID returns null in that case.
        /// </summary>
        public ResourceInfo this[int resourceId]
        {
            get
            {
                foreach (ResourceInfo curItem in this)
                {
                    if (curItem.ID == resourceId)
                        return curItem;
                }
                throw new KeyNotFoundException("Resource ID not found.");
            }
        }

        #region GetResourcesForColumn

        public IEnumerable<ResourceInfo> GetResourcesForColumn(int column)
        {
            Sort();

            foreach (ResourceInfo resource in this)
            {
                if (resource.Column == column)
                    yield return resource;
            }
        }

        #endregion

        #region GetResources
        /// <summary>
        /// The end index is exclusive and is clamped to Count: with 5 items, (2, 10) returns items
        /// 2 to 4. Start must not exceed the clamped end.
        /// </summary>
        public List<ResourceInfo> GetResources(int start, int end)
		{
			Sort();
			
			end = Math.Min(Count, end);

			return GetRange(start, end - start);
		}
        #endregion

        #region FindByID
        public ResourceInfo FindByID(int ID)
        {
            foreach (ResourceInfo curResource in this)
            {
                if (curResource.ID == ID)
                    return curResource;
            }
            return null;
        }
        #endregion
    }
}
