using System;
using System.Threading;
using ValteMex.Logging;

namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// Collects items and hands them to <see cref="Flush"/> in one container once there are maxCount of
    /// them, or once the oldest has waited maxAge, or on <see cref="ForceFlush"/>.
    /// </summary>
    public abstract class AutoFlushingContainer<TContainer, TItem, TResult> : IDisposable
        where TContainer : new()
    {
        public delegate void FlushDelegate(TContainer items);

        private static readonly Log _log = new Log();
        private readonly object _lock = new object();
        private readonly TimeSpan _maxAge;
        private readonly int _maxCount;
        private readonly string _name;
        private readonly Timer _timer;
        private TContainer _items = new TContainer();
        private int _count;

        /// <summary>Receives each full or aged container; runs on the adding thread or on a timer thread.</summary>
        public event FlushDelegate Flush;

        protected AutoFlushingContainer(TimeSpan maxAge, int maxCount, string name)
        {
            _maxAge = maxAge;
            _maxCount = maxCount;
            _name = name;
            _timer = new Timer(state => ForceFlush(), null, Timeout.Infinite, Timeout.Infinite);
        }

        public string Name
        {
            get { return _name; }
        }

        public int Count
        {
            get { lock (_lock) return _count; }
        }

        /// <summary>Puts the item into the container.</summary>
        protected abstract TResult AddItem(TContainer container, TItem item);

        public TResult Add(TItem item)
        {
            TContainer full = default(TContainer);
            TResult result;
            lock (_lock)
            {
                result = AddItem(_items, item);
                _count++;
                if (_count == 1)
                    _timer.Change(_maxAge, TimeSpan.FromMilliseconds(-1));
                if (_count >= _maxCount)
                    full = TakeItems();
            }
            if (full != null)
                OnFlush(full);
            return result;
        }

        /// <summary>Hands over whatever is collected now; does nothing when nothing is.</summary>
        public void ForceFlush()
        {
            TContainer items = default(TContainer);
            lock (_lock)
            {
                if (_count > 0)
                    items = TakeItems();
            }
            if (items != null)
                OnFlush(items);
        }

        private TContainer TakeItems()
        {
            TContainer items = _items;
            _items = new TContainer();
            _count = 0;
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
            return items;
        }

        private void OnFlush(TContainer items)
        {
            FlushDelegate handler = Flush;
            if (handler == null)
                return;
            try
            {
                handler(items);
            }
            catch (Exception ex)
            {
                _log.Error(string.Format("Flushing '{0}' failed.", _name), ex);
            }
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
