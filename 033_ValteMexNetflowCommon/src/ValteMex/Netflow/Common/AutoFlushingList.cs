using System;
using System.Collections.Generic;

namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// An <see cref="AutoFlushingContainer{TContainer,TItem,TResult}"/> that keeps the items in order in a list.
    /// </summary>
    public class AutoFlushingList<T> : AutoFlushingContainer<List<T>, T, bool>
    {
        public AutoFlushingList(TimeSpan maxAge, int maxCount, string name)
            : base(maxAge, maxCount, name)
        {
        }

        protected override bool AddItem(List<T> container, T item)
        {
            container.Add(item);
            return true;
        }
    }
}
