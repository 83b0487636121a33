/*
 * A generic base that implements IFilterSqlProvider for one filter type T. Each public method
 * casts the incoming INetflowFilter to T and forwards it to a protected hook. The WHERE hook is
 * abstract. The join and temp-table hooks default to empty strings. The Tx and Rx hooks throw
 * NotImplementedException unless a subclass overrides them.
 */
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Reporting.Filters.SQL
{
    internal abstract class FilterSqlProviderBase<T> : IFilterSqlProvider where T : INetflowFilter
    {
        protected abstract string InternalGetSqlWhere(T filter, NativeFilterInfo nativeFilterInfo);

        public string GetSqlWhere(INetflowFilter filter, NativeFilterInfo nativeFilterInfo)
        {
            // When nativeFilterInfo asks not to apply the native filter, the subclass is never
            // called and no condition is produced.
            if (nativeFilterInfo != null && nativeFilterInfo.DontApplyNativeFilter)
            {
                return string.Empty;
            }
            // A filter object that is not a T makes this cast throw InvalidCastException.
            return InternalGetSqlWhere((T)filter, nativeFilterInfo);
        }

        public string GetSqlWhereTx(INetflowFilter filter)
        {
            return InternalGetSqlWhereTx((T)filter);
        }

        public string GetSqlWhereRx(INetflowFilter filter)
        {
            return InternalGetSqlWhereRx((T)filter);
        }

        public string GetSqlJoin()
        {
            return InternalGetSqlJoin();
        }

        public string GetSqlTempTableDeclaration(INetflowFilter filter, NativeFilterInfo nativeFilterInfo)
        {
            return InternalGetSqlTempTableDeclaration((T)filter, nativeFilterInfo);
        }

        public string GetSqlTempTableDrop(NativeFilterInfo nativeFilterInfo)
        {
            return InternalGetSqlTempTableDrop(nativeFilterInfo);
        }

        protected virtual string InternalGetSqlJoin()
        {
            return string.Empty;
        }

        protected virtual string InternalGetSqlTempTableDeclaration(T filter, NativeFilterInfo nativeFilterInfo)
        {
            return string.Empty;
        }

        protected virtual string InternalGetSqlTempTableDrop(NativeFilterInfo nativeFilterInfo)
        {
            return string.Empty;
        }

        /// <summary>
        /// Only subclasses that override these hooks support direction-specific WHERE clauses.
        /// Calling GetSqlWhereTx or GetSqlWhereRx on any other subclass throws.
        /// </summary>
        protected virtual string InternalGetSqlWhereTx(T filter)
        {
            throw new System.NotImplementedException("For this class isn't implemented TX SQL Where filter");
        }

        protected virtual string InternalGetSqlWhereRx(T filter)
        {
            throw new System.NotImplementedException("For this class isn't implemented RX SQL Where filter");
        }
    }
}
