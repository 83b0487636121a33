using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Web.InformationService;

namespace ValteMex.Orion.Web.DAL
{
    /// <summary>
    /// Creates properly inityialized limitation DAL and powers the algorithm
    /// that determines if SWIS database instance or local database instance
    /// should be used to get and set limitation data
    /// </summary>
    internal class LimitationDALFactory
    {
        /// <summary>
        /// Null unless SetLimitationHelpers set them. While null, each GetLimitationDAL call builds
        /// its own proxy and helper instead of sharing one.
        /// </summary>
        static IInformationServiceProxy _informationServiceProxy;
        static ISqlHelper _sqlHelper;

        /// <summary>
        /// The main method to create LimitationDAL
        /// </summary>
        /// <returns></returns>
        public static ILimitationDAL GetLimitationDAL()
        {
            var swis = (_informationServiceProxy == null) ? InformationServiceProxy.CreateV3() : _informationServiceProxy;
            var sql = (_sqlHelper == null) ? new SqlHelperAdapter() : _sqlHelper;

            return new LimitationDALImplementation(sql, swis);
        }

        /// <summary>
        /// Method overrides module's settings for the sql and information service proxies.
        /// Used only in unit tests to mock database layer
        /// </summary>
        /// <param name="helper">new database helper</param>
        /// <param name="proxy">new swis proxy</param>
        internal static void SetLimitationHelpers(ISqlHelper helper, IInformationServiceProxy proxy)
        {
            // Both fields are static, so the override applies to every later GetLimitationDAL call
            // in the process. Passing null restores the default for that one.
            _sqlHelper = helper;
            _informationServiceProxy = proxy;
        }
    }
}
