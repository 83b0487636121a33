using System;
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Fixed-size byte segments cut from large blocks, lent out and taken back, so received datagrams do not
    /// allocate. The pool grows by a block of the initial segment count when it runs out; Compact frees the
    /// blocks whose segments are all back. Sizes are in bytes.
    /// </summary>
    internal class BufferMemoryPoolManager : IBufferMemoryPoolManager
    {
        private readonly object _lock = new object();
        private readonly int _segmentSize;
        private readonly int _segmentsPerBlock;
        private readonly List<byte[]> _blocks = new List<byte[]>();
        private readonly List<int> _checkedOut = new List<int>();
        private readonly Stack<ArrayFragment<byte>> _free = new Stack<ArrayFragment<byte>>();
        private int _used;

        /// <param name="initialSegmentCount">Segments made at once, and at every growth.</param>
        /// <param name="segmentSize">Bytes in one segment.</param>
        public BufferMemoryPoolManager(int initialSegmentCount, int segmentSize)
        {
            if (initialSegmentCount < 1)
                throw new ArgumentOutOfRangeException("initialSegmentCount");
            if (segmentSize < 1)
                throw new ArgumentOutOfRangeException("segmentSize");
            _segmentsPerBlock = initialSegmentCount;
            _segmentSize = segmentSize;
            lock (_lock)
                AddBlock();
        }

        public long Free { get { lock (_lock) return (long)_free.Count * _segmentSize; } }
        public long Used { get { lock (_lock) return (long)_used * _segmentSize; } }
        public long Total { get { lock (_lock) return (long)(_free.Count + _used) * _segmentSize; } }
        public int SegmentSize { get { return _segmentSize; } }

        public ArrayFragment<byte> Checkout()
        {
            lock (_lock)
            {
                if (_free.Count == 0)
                    AddBlock();
                ArrayFragment<byte> segment = _free.Pop();
                _checkedOut[segment.PoolID]++;
                _used++;
                return segment;
            }
        }

        public void Checkin(ArrayFragment<byte> segment)
        {
            lock (_lock)
            {
                if (segment.PoolID < 0 || segment.PoolID >= _blocks.Count || !ReferenceEquals(_blocks[segment.PoolID], segment.Array))
                    throw new ArgumentException("The segment does not belong to this pool.", "segment");
                _checkedOut[segment.PoolID]--;
                _used--;
                _free.Push(segment);
            }
        }

        /// <summary>Drops the newest blocks that have no segment lent out, keeping the first.</summary>
        public void Compact()
        {
            lock (_lock)
            {
                int last = _blocks.Count - 1;
                while (last > 0 && _checkedOut[last] == 0)
                {
                    byte[] block = _blocks[last];
                    var kept = new List<ArrayFragment<byte>>(_free);
                    kept.RemoveAll(segment => ReferenceEquals(segment.Array, block));
                    kept.Reverse();
                    _free.Clear();
                    foreach (ArrayFragment<byte> segment in kept)
                        _free.Push(segment);
                    _blocks.RemoveAt(last);
                    _checkedOut.RemoveAt(last);
                    last--;
                }
            }
        }

        private void AddBlock()
        {
            var block = new byte[(long)_segmentsPerBlock * _segmentSize];
            int poolId = _blocks.Count;
            _blocks.Add(block);
            _checkedOut.Add(0);
            for (int i = _segmentsPerBlock - 1; i >= 0; i--)
                _free.Push(new ArrayFragment<byte>(block, i * _segmentSize, _segmentSize, poolId));
        }
    }
}
