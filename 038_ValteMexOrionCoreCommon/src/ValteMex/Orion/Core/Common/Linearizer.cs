using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Puts items in an order where each comes after its prerequisites (a topological sort).
    /// Prerequisites that are not among the items are ignored.
    /// </summary>
    public static class Linearizer
    {
        public class Input<T>
        {
            internal Input(T item, IEnumerable<T> prerequisites)
            {
                Item = item;
                Prerequisites = prerequisites == null ? new List<T>() : prerequisites.ToList();
            }

            public T Item { get; private set; }
            public IList<T> Prerequisites { get; private set; }
        }

        public static Input<T> CreateInputItem<T>(T item, IEnumerable<T> prerequisites)
        {
            return new Input<T>(item, prerequisites);
        }

        /// <summary>
        /// With keepInputOrder, of the items that are ready the one given first comes next; otherwise
        /// the one that became ready first. Items caught in a cycle raise InvalidOperationException
        /// with failOnCycle, else they follow in the order given.
        /// </summary>
        public static List<T> Linearize<T>(Input<T>[] inputs, bool keepInputOrder, bool failOnCycle)
        {
            var items = inputs.Select(i => i.Item).ToList();
            var pending = inputs.ToDictionary(i => (object)i.Item,
                i => new HashSet<object>(i.Prerequisites.Where(p => items.Contains(p) && !Equals(p, i.Item)).Cast<object>()));
            var result = new List<T>(inputs.Length);
            var done = new HashSet<object>();
            while (result.Count < inputs.Length)
            {
                var ready = inputs.Where(i => !done.Contains(i.Item) && pending[i.Item].All(done.Contains)).ToList();
                if (ready.Count == 0)
                {
                    var rest = inputs.Where(i => !done.Contains(i.Item)).Select(i => i.Item).ToList();
                    if (failOnCycle)
                        throw new InvalidOperationException(string.Format("{0} items depend on each other in a cycle", rest.Count));
                    result.AddRange(rest);
                    break;
                }
                foreach (var input in keepInputOrder ? ready.Take(1) : ready)
                {
                    result.Add(input.Item);
                    done.Add(input.Item);
                }
            }
            return result;
        }
    }
}
