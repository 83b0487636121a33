/*
 * Exposes a sequence of objects as a forward-only data reader whose columns and values come from
 * the accessor. Read pulls items from the enumerator only when needed and stops once the portion
 * size is reached. NextPortion resets the portion count and fetches one item ahead to learn
 * whether any remain; the next Read then returns that item. Values are read from the enumerator's
 * current item, and the optional count caps the number of items taken across all portions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValteMex.Orion.NetFlow.PropertyAccessors;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Reads a sequence of objects as rows whose columns the accessor gives, for bulk copies. With a portion
    /// size, the reader ends after that many rows; NextPortion then starts the next portion and tells whether
    /// any row is left. A row count, when given, bounds the rows read in all.
    /// </summary>
    internal class EnumerableDataReader<T> : IDataReader
    {
        private readonly PropertyAccessorBase<T> _accessor;
        private readonly IEnumerator<T> _enumerator;
        private readonly int _portion;
        /// <summary>
        /// The number of items the count still allows; Fetch decrements it only when an item is
        /// obtained.
        /// </summary>
        private int _left;
        private int _readInPortion;
        /// <summary>
        /// True when the enumerator holds an item that Read has not yet returned.
        /// </summary>
        private bool _hasPending;
        private bool _ended;
        private bool _closed;

        public EnumerableDataReader(PropertyAccessorBase<T> accessor, IEnumerable<T> data)
            : this(accessor, data, int.MaxValue, int.MaxValue)
        {
        }

        public EnumerableDataReader(PropertyAccessorBase<T> accessor, IEnumerable<T> data, int portion)
            : this(accessor, data, portion, int.MaxValue)
        {
        }

        public EnumerableDataReader(PropertyAccessorBase<T> accessor, IEnumerable<T> data, int portion, int count)
        {
            // With a portion below 1, no Read could ever succeed.
            if (portion < 1)
                throw new ArgumentOutOfRangeException("portion");
            _accessor = accessor;
            _enumerator = data.GetEnumerator();
            _portion = portion;
            _left = count;
        }

        /// <summary>Starts the next portion; false when every row has been read.</summary>
        public bool NextPortion()
        {
            // Fetches ahead only when nothing is pending and the data has not ended, so an item
            // already fetched is not skipped.
            if (!_hasPending && !_ended)
                Fetch();
            _readInPortion = 0;
            return _hasPending;
        }

        private void Fetch()
        {
            // Once _left reaches 0, the enumerator is not advanced again: with a count of 1 and
            // three items, only the first is read.
            if (_left > 0 && _enumerator.MoveNext())
            {
                _left--;
                _hasPending = true;
            }
            else
            {
                _hasPending = false;
                _ended = true;
            }
        }

        public bool Read()
        {
            // Example with portion 2 and items a, b, c: Read returns a and b, then false.
            // NextPortion fetches c and returns true; Read returns c, then false; the next
            // NextPortion returns false.
            if (_readInPortion >= _portion)
                return false;
            if (!_hasPending)
            {
                if (_ended)
                    return false;
                Fetch();
                if (!_hasPending)
                    return false;
            }
            // Clearing the flag marks the item as returned. The enumerator stays on it, so
            // GetValue reads this row.
            _hasPending = false;
            _readInPortion++;
            return true;
        }

        public int FieldCount { get { return _accessor.Columns.Length; } }
        public string GetName(int i) { return _accessor.Columns[i]; }
        public int GetOrdinal(string name) { return Array.IndexOf(_accessor.Columns, name); }
        public object GetValue(int i) { return _accessor.GetValue(_enumerator.Current, i) ?? DBNull.Value; }
        /// <summary>
        /// This computes the value, so a following GetValue on the same column computes it again.
        /// </summary>
        public bool IsDBNull(int i) { return GetValue(i) == DBNull.Value; }
        public object this[int i] { get { return GetValue(i); } }
        public object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        /// <summary>
        /// Every column reports object as its type, and GetSchemaTable gives no schema.
        /// </summary>
        public Type GetFieldType(int i) { return typeof(object); }
        public string GetDataTypeName(int i) { return GetFieldType(i).Name; }

        public int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++)
                values[i] = GetValue(i);
            return n;
        }

        public bool GetBoolean(int i) { return Convert.ToBoolean(GetValue(i)); }
        public byte GetByte(int i) { return Convert.ToByte(GetValue(i)); }
        public char GetChar(int i) { return Convert.ToChar(GetValue(i)); }
        public DateTime GetDateTime(int i) { return Convert.ToDateTime(GetValue(i)); }
        public decimal GetDecimal(int i) { return Convert.ToDecimal(GetValue(i)); }
        public double GetDouble(int i) { return Convert.ToDouble(GetValue(i)); }
        public float GetFloat(int i) { return Convert.ToSingle(GetValue(i)); }
        public Guid GetGuid(int i) { return (Guid)GetValue(i); }
        public short GetInt16(int i) { return Convert.ToInt16(GetValue(i)); }
        public int GetInt32(int i) { return Convert.ToInt32(GetValue(i)); }
        public long GetInt64(int i) { return Convert.ToInt64(GetValue(i)); }
        public string GetString(int i) { return Convert.ToString(GetValue(i)); }
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { throw new NotSupportedException(); }
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { throw new NotSupportedException(); }
        public IDataReader GetData(int i) { throw new NotSupportedException(); }

        public int Depth { get { return 0; } }
        public bool IsClosed { get { return _closed; } }
        public int RecordsAffected { get { return -1; } }
        public DataTable GetSchemaTable() { return null; }
        public bool NextResult() { return false; }
        /// <summary>
        /// Close only sets the flag; Dispose also releases the enumerator.
        /// </summary>
        public void Close() { _closed = true; }

        public void Dispose()
        {
            Close();
            _enumerator.Dispose();
        }
    }
}
