/*
 * Static front for limitation data. Each member asks LimitationDALFactory for the current
 * implementation at call time and forwards its arguments and result unchanged, with no caching,
 * checks or error handling here. This covers lookups by ID, creation, update and deletion of
 * limitations, type queries, and listing a limitation's object IDs, display names and name-value
 * pairs.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using ValteMex.Orion.Web.DAL;

namespace ValteMex.Orion.Web.DAL
{
    /// <summary>
    /// Internal, so only code in this assembly calls through this facade.
    /// </summary>
    internal class LimitationDAL
    {
        public static Limitation GetLimitationByID(int limitationID)
        {
            return LimitationDALFactory.GetLimitationDAL().GetLimitationByID(limitationID);
        }

        public static LimitationType GetLimitationTypeByID(int typeID)
        {
            return LimitationDALFactory.GetLimitationDAL().GetLimitationTypeByID(typeID);
        }

        public static IEnumerable<LimitationType> GetAllLimitationTypes()
        {
            return LimitationDALFactory.GetLimitationDAL().GetAllLimitationTypes();
        }

        /// <summary>
        /// The items array goes straight to the implementation, which alone decides how it is
        /// stored for the given type.
        /// </summary>
        public static Limitation CreateNewLimitation(LimitationType type, string[] items)
        {
            return LimitationDALFactory.GetLimitationDAL().CreateNewLimitation(type, items);
        }

        public static void DeleteLimitation(int limitationID)
        {
            LimitationDALFactory.GetLimitationDAL().DeleteLimitation(limitationID);
        }

        /// <summary>
        /// IsText, IsBitField and GetFieldTypeName answer only from the implementation; nothing
        /// here inspects the type itself.
        /// </summary>
        public static bool IsText(LimitationType type)
        {
            return LimitationDALFactory.GetLimitationDAL().IsText(type);
        }

        public static bool IsBitField(LimitationType type)
        {
            return LimitationDALFactory.GetLimitationDAL().IsBitField(type);
        }

        public static string GetFieldTypeName(LimitationType type)
        {
            return LimitationDALFactory.GetLimitationDAL().GetFieldTypeName(type);
        }

        public static void Update(Limitation limit, string[] items)
        {
            LimitationDALFactory.GetLimitationDAL().Update(limit, items);
        }

        public static string[] GetNetObjectIDs(Limitation limit)
        {
            return LimitationDALFactory.GetLimitationDAL().GetNetObjectIDs(limit);
        }

        public static string[] GetDisplayNames(Limitation limit)
        {
            return LimitationDALFactory.GetLimitationDAL().GetDisplayNames(limit);
        }

        public static Dictionary<string, string> GetNameValuePairs(Limitation limit)
        {
            return LimitationDALFactory.GetLimitationDAL().GetNameValuePairs(limit);
        }
    }
}
