/*
 * Declares the column names and a per-column value getter for objects of type T.
 */
using System;
namespace ValteMex.Orion.NetFlow.PropertyAccessors
{
    internal abstract class PropertyAccessorBase<T>
    {
        public abstract String[] Columns {get;}

        public abstract object GetValue(T obj, int index);
    }
}
