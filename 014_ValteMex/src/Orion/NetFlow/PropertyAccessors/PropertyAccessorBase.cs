/*
 * Exposes values taken from an object as named columns. PropertyAccessorBase pairs a list of
 * column names with a GetValue lookup by index. SingleTypeAccessor keeps names and converters in
 * two parallel lists that only AddColumn appends to, so column i always matches converter i.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow.PropertyAccessors
{
    internal abstract class PropertyAccessorBase<T>
    {
        public abstract string[] Columns { get; }
        public abstract object GetValue(T obj, int index);
    }

    internal class SingleTypeAccessor<T> : PropertyAccessorBase<T>
    {
        List<String> _columns = new List<string>();
        List<SingleTypeAcccessorConvert> _convers = new List<SingleTypeAcccessorConvert>();
        
        public delegate object SingleTypeAcccessorConvert(T obj);

        public SingleTypeAccessor() { }

        public SingleTypeAccessor(String columname)
            : this(columname, null)
        {
        }

        public SingleTypeAccessor(string columnname, SingleTypeAcccessorConvert convert)
        {
            this.AddColumn(columnname, convert);
        }

        /// <summary>
        /// Returns this so that calls can be chained; a null converter makes that column return the
        /// object itself.
        /// </summary>
        public SingleTypeAccessor<T> AddColumn(string column, SingleTypeAcccessorConvert convert)
        {
            _columns.Add(column);
            _convers.Add(convert);
            return this;
        }

        public override string[] Columns
        {
            get
            {
                // Builds a new array on each call, so changing it does not affect the accessor.
                return _columns.ToArray();
            }
        }

        /// <summary>
        /// An out-of-range index and a null converter both return obj unchanged, e.g. index 3 on an
        /// accessor with two columns yields obj.
        /// </summary>
        public override object GetValue(T obj, int index)
        {
            if (index >= 0 && index < _convers.Count)
            {
                if(_convers[index] != null)
                    return _convers[index](obj);
            }
            return obj;
        }
    }
}
