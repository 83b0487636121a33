/*
 * Maps column names to optional conversion delegates over T. The names and delegates are kept in
 * two parallel lists that share indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.NetFlow.PropertyAccessors
{
    internal class SingleTypeAccessor<T> : PropertyAccessorBase<T>
    {
        public delegate object SingleTypeAcccessorConvert(T obj);

        private List<String> _columns = new List<string>();
        private List<SingleTypeAcccessorConvert> _convers = new List<SingleTypeAcccessorConvert>();

        public SingleTypeAccessor()
        {
        }

        public SingleTypeAccessor(String columname)
            : this(columname, null)
        {
        }

        public SingleTypeAccessor(String columnname, SingleTypeAcccessorConvert convert)
        {
            AddColumn(columnname, convert);
        }

        /// <summary>
        /// Returns this so calls can be chained; a null delegate is allowed and makes that column
        /// return the object itself.
        /// </summary>
        public SingleTypeAccessor<T> AddColumn(String column, SingleTypeAcccessorConvert convert)
        {
            _columns.Add(column);
            _convers.Add(convert);
            return this;
        }

        public override String[] Columns
        {
            // Builds a new array on each read, so changing it does not affect the stored columns.
            get { return _columns.ToArray(); }
        }

        /// <summary>
        /// An index out of range or a null delegate returns obj unchanged; for example, index 3
        /// with two columns gives back obj.
        /// </summary>
        public override object GetValue(T obj, int index)
        {
            if (index >= 0 && index < _convers.Count && _convers[index] != null)
            {
                return _convers[index](obj);
            }
            else
            {
                return obj;
            }
        }
    }
}
