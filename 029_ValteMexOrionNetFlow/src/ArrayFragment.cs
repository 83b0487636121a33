/*
 * Presents a bounded window of a larger array, given by an offset, a count and a pool id, as an
 * indexable and enumerable sequence. Every element access goes through GetArrayIndex.
 * GetArrayIndex turns an index relative to the fragment into an index into the array and rejects
 * anything outside 0 to Count - 1. The CopyFrom overloads all pass through the four-argument form,
 * which checks both sides before a Buffer.BlockCopy into the window. Because the array is a
 * reference, copies of the struct refer to the same storage.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow
{
    public struct ArrayFragment<T> : IEnumerable<T>
    {
        private readonly Int32 _offset;
        private readonly Int32 _count;
        private readonly Int32 _poolID;
        private readonly T[] _array;

        public Int32 Offset { get { return _offset; } }
        public T[] Array { get { return _array; } }
        public Int32 Count { get { return _count; } }
        public Int32 PoolID { get { return _poolID; } }

        public T this[Int32 index]
        {
            get
            {
                Int32 adjustedIndex = GetArrayIndex(index);
                return _array[adjustedIndex];
            }
            set
            {
                Int32 adjusetedIndex = GetArrayIndex(index);
                _array[adjusetedIndex] = value;
            }
        }

        /// <summary>
        /// Rejects a null array, an offset outside the array, a zero or negative count and a window
        /// that runs past the end, so every fragment built here holds at least one element.
        /// Example: with an array of length 10, offset 4 and count 6 pass because the window ends
        /// at 10, while count 7 throws.
        /// </summary>
        public ArrayFragment(T[] array, Int32 offset, Int32 count, Int32 poolID)
        {
            if (array == null)
                throw new ArgumentNullException("array");

            if (offset < 0 || offset >= array.Length)
                throw new ArgumentOutOfRangeException("offset");

            if (count <= 0)
                throw new ArgumentException("Invalid value.  Must be greater than 0", "count");

            if ((offset + count) > array.Length)
                throw new ArgumentException("Offset and count exceed buffer length.");

            _array = array;
            _offset = offset;
            _count = count;
            _poolID = poolID;
        }

        /// <summary>
        /// Maps an index relative to the fragment to the backing array. With offset 4 and count 3,
        /// index 0 gives 4 and index 2 gives 6, while index 3 or -1 throws.
        /// </summary>
        private Int32 GetArrayIndex(Int32 index)
        {
            if (index < 0 || index > _count - 1)
                throw new ArgumentOutOfRangeException("index", index, "Index was outside the bounds of the array.");

            return _offset + index;
        }

        public Byte GetByte(Int32 index)
        {
            return Buffer.GetByte(_array, GetArrayIndex(index));
        }

        public void BlockCopy(Int32 srcOffset, System.Array dst, Int32 dstOffset, Int32 count) 
        {
            Buffer.BlockCopy(_array, GetArrayIndex(srcOffset), dst, dstOffset, count);
        }

        public void CopyFrom(T[] src)
        {
            CopyFrom(src, 0, 0, src.Length);
        }

        public void CopyFrom(T[] src, Int32 srcOffset)
        {
            CopyFrom(src, srcOffset, 0, src.Length - srcOffset);
        }

        public void CopyFrom(T[] src, Int32 srcOffset, Int32 count)
        {
            CopyFrom(src, srcOffset, 0, count);
        }

        /// <summary>
        /// destinationIndex is relative to the fragment. GetArrayIndex checks it and adds the
        /// offset before the copy.
        /// </summary>
        public void CopyFrom(T[] src, Int32 srcOffset, Int32 destinationIndex, Int32 count)
        {
            if (destinationIndex + count > _count)
                throw new ArgumentException("The offset and count exceed the destination buffer size");

            if (srcOffset + count > src.Length)
                throw new ArgumentException("The offset and count exceed the source length");

            Int32 offset = GetArrayIndex(destinationIndex);
            Buffer.BlockCopy(src, srcOffset, _array, offset, count);
        }

        #region IEnumerable<byte> Members

        /// <summary>
        /// Walks only the window, from the offset up to but not including offset + count.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            Int32 boundry = _offset + _count;
            for (Int32 i = _offset; i < boundry; i++)
                yield return _array[i];
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
