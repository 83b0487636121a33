/*
 * Turns a NetFlow filter object into SQL fragments (WHERE conditions, joins, temp-table setup and
 * teardown, and transmit and receive conditions). It looks up the provider registered for the
 * filter's runtime type in a static map and forwards the call to it. The same provider instance
 * serves every call for that type. A filter type without an entry in the map causes an
 * InvalidOperationException instead of producing SQL.
 */
using System;
using System.Collections.Generic;
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Reporting.Filters.SQL
{
    internal static class FilterSqlBuilder
    {
        /// <summary>
        /// Keys are exact runtime types, so a subclass of a listed filter has no match. The map is
        /// filled once in the static initializer and only read afterwards, so adding a filter type
        /// means adding an entry here.
        /// </summary>
        static Dictionary<Type, IFilterSqlProvider> filtersSqlProviders = new Dictionary<Type, IFilterSqlProvider>
            { 
                { typeof(ApplicationFilter), new ApplicationFilterSqlProvider() },
                { typeof(CBQoSClassMapFilter), new CBQoSClassMapFilterSqlProvider() },
                { typeof(ConversationFilter), new ConversationFilterSqlProvider() },
                { typeof(CountryFilter), new CountryFilterSqlProvider() },
                { typeof(DomainFilter), new DomainFilterSqlProvider() },
                { typeof(EndpointFilter), new EndpointFilterSqlProvider() },
                { typeof(FlowDirectionFilter), new FlowDirectionFilterSqlProvider() },
                { typeof(InterfaceFilter), new InterfaceFilterSqlProvider() },
                { typeof(IPAddressGroupFilter), new IPAddressGroupFilterSqlProvider() },
                { typeof(NodeFilter), new NodeFilterSqlProvider() },
                { typeof(ProtocolFilter), new ProtocolFilterSqlProvider() },
                { typeof(TimePeriodDbFilter), new TimePeriodDbFilterSqlProvider() },
                { typeof(TypeOfServiceFilter), new TypeOfServiceFilterSqlProvider() },
                { typeof(AutonomousSystemFilter), new AutonomousSystemFilterSqlProvider() },
                { typeof(AutonomousSystemConversationFilter), new AutonomousSystemConversationFilterSqlProvider() }
            };

        /// <summary>
        /// Passes no NativeFilterInfo, leaving the provider to build its WHERE text without native
        /// column information.
        /// </summary>
        public static string GetSqlWhere(INetflowFilter filter)
        {
            return GetFilterSqlProvider(filter).GetSqlWhere(filter, null);
        }

        public static string GetSqlWhere(INetflowFilter filter, NativeFilterInfo nativeFilterInfo)
        {
            return GetFilterSqlProvider(filter).GetSqlWhere(filter, nativeFilterInfo);
        }

        public static string GetSqlJoin(INetflowFilter filter)
        {
            return GetFilterSqlProvider(filter).GetSqlJoin();
        }

        public static string GetSqlTempTableDeclaration(INetflowFilter filter, 
            NativeFilterInfo nativeFilterInfo)
        {
            // The NativeFilterInfo is passed on only if its NativeFilterType is exactly this
            // filter's type; otherwise the provider gets null. For example, info created for
            // CountryFilter reaches the CountryFilter provider but not the NodeFilter provider.
            // GetSqlWhere passes its info on without this check.
            return GetFilterSqlProvider(filter).GetSqlTempTableDeclaration(filter, 
                nativeFilterInfo != null && nativeFilterInfo.NativeFilterType == filter.GetType() ? nativeFilterInfo : null);
        }

        public static string GetSqlTempTableDrop(INetflowFilter filter, NativeFilterInfo nativeFilterInfo)
        {
            // Uses the same type check as the declaration, so a temp table is dropped under the
            // same condition that decided how it was declared.
            return GetFilterSqlProvider(filter).GetSqlTempTableDrop(nativeFilterInfo != null &&
                nativeFilterInfo.NativeFilterType == filter.GetType() ? nativeFilterInfo : null);
        }

        public static string GetSqlWhereTx(INetflowFilter filter)
        {
            return GetFilterSqlProvider(filter).GetSqlWhereTx(filter);
        }

        public static string GetSqlWhereRx(INetflowFilter filter)
        {
            return GetFilterSqlProvider(filter).GetSqlWhereRx(filter);
        }


        /// <summary>
        /// Looks up the provider by GetType(), which throws if filter is null. An unregistered type
        /// raises InvalidOperationException with the type name in the message.
        /// </summary>
        private static IFilterSqlProvider GetFilterSqlProvider(INetflowFilter filter)
        {
            IFilterSqlProvider sqlProvider;
            if (!filtersSqlProviders.TryGetValue(filter.GetType(), out sqlProvider))
            {
                throw new InvalidOperationException(String.Format("Filter: {0} not supported in FilterSqlBuilder.", filter.GetType()));
            }

            return sqlProvider;
        }
    }

}
