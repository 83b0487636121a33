using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Profile;
using System.Text;
using ValteMex.Orion.Web.DAL;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// Holds information about one specified limitation
    /// </summary>
    public class Limitation
    {
        #region Static Methods

        /// <summary>
        /// Checks if the current user account limitations in effect at the moment and the view
        /// limitations (current context) pass for a particular NetObject.
        /// </summary>
        /// <param name="myObj">A NetObject to check as to its limitations</param>
        /// <returns>True if the object passes current limitations or false if it does not</returns>
        public static bool CheckCurrentLimitations(NetObject myObj)
        {
            // All four limitations must pass; a null entry is handed to PassesLimitation as is.
            Limitation lim1, lim2, lim3, view;
            view = GetCurrentViewLimitation();
            Limitation.GetCurrentAccountLimitations(out lim1, out lim2, out lim3);
            if (myObj.PassesLimitation(lim1) &&
                myObj.PassesLimitation(lim2) &&
                myObj.PassesLimitation(lim3) &&
                myObj.PassesLimitation(view))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get the current account's limitations.
        /// Limitations not applied in the account settings are returned as null.
        /// </summary>
        public static void GetCurrentAccountLimitations(out Limitation lim1, out Limitation lim2, out Limitation lim3)
        {
            lim1 = null;
            lim2 = null;
            lim3 = null;

            if (HttpContext.Current == null)
                return; // just for unit testing

            // Any failure, such as a null profile or a non-int property, is logged and rethrown.
            try
            {
                int limID1 = (int)CurrentProfile.GetPropertyValue("LimitationID1");
                int limID2 = (int)CurrentProfile.GetPropertyValue("LimitationID2");
                int limID3 = (int)CurrentProfile.GetPropertyValue("LimitationID3");

                // Zero or negative IDs mean the slot is not set.
                if (limID1 > 0)
                {
                    lim1 = GetLimitationByID(limID1);
                }
                if (limID2 > 0)
                {
                    lim2 = GetLimitationByID(limID2);
                }
                if (limID3 > 0)
                {
                    lim3 = GetLimitationByID(limID3);
                }
            }
            catch (Exception ex)
            {
                myLog.WarnFormat("Failure instantiating Limitation objects for account {0}.\n{1}", CurrentProfile == null ? "none" : CurrentProfile.UserName, ex);
                throw;
            }
        }

        /// <summary>
        /// Filter a list of objects based on the account limitations of current profile and the view limitation
        /// </summary>
        /// <param name="objects">list of objects to filter</param>
        /// <returns>filtered list</returns>
        public static IList<T> Filter<T>(IList<T> objects) where T : NetObject
        {
            Limitation lim1, lim2, lim3;
            Limitation viewLim = GetCurrentViewLimitation();
            GetCurrentAccountLimitations(out lim1, out lim2, out lim3);

            // Preallocated to the input size since at most every item survives; the input list is
            // not modified.
            List<T> filtered = new List<T>(objects.Count);
            foreach (T item in objects)
                if (item.PassesLimitation(lim1) &&
                    item.PassesLimitation(lim2) &&
                    item.PassesLimitation(lim3) &&
                    item.PassesLimitation(viewLim))
                    filtered.Add(item);

            return filtered;
        }

        /// <summary>
        /// Extracts SQL where clause for the specified SQL statement from a set of limitations.
        /// </summary>
        /// <param name="sql">SQL statement against which we will extract wherel clause from limitations</param>
        public static string GetLimitationsWhereClause(string sql)
        {
            // Null or empty SQL yields an empty clause rather than throwing.
            if (string.IsNullOrEmpty(sql))
                return string.Empty;

            Limitation lim1, lim2, lim3;
            Limitation viewLim = GetCurrentViewLimitation();
            GetCurrentAccountLimitations(out lim1, out lim2, out lim3);

            StringBuilder result = new StringBuilder();
            // The table match is a plain substring test, so a table name contained in another name
            // also matches. Clauses are parenthesised and joined with AND; for example lim1 and
            // the view limitation give "(a) AND (b)".
            if (lim1 != null && sql.Contains(lim1.Type.TableName))
                result.Append("(" + lim1.WhereClause + ")");

            if (lim2 != null && sql.Contains(lim2.Type.TableName))
            {
                if (result.Length > 0)
                    result.Append(" AND ");
                result.Append("(" + lim2.WhereClause + ")");
            }
            if (lim3 != null && sql.Contains(lim3.Type.TableName))
            {
                if (result.Length > 0)
                    result.Append(" AND ");
                result.Append("(" + lim3.WhereClause + ")");
            }
            if (viewLim != null && sql.Contains(viewLim.Type.TableName))
            {
                if (result.Length > 0)
                    result.Append(" AND ");
                result.Append("(" + viewLim.WhereClause + ")");
            }

            return result.ToString();
        }

        /// <summary>
        /// limits the SQL query to the where clauses of the limitations.
        /// Applies only to limitations with tables used in statement
        /// </summary>
        /// <param name="sql">SQL used in our application, with or without WHERE part</param>
        /// <returns>SQL with limitations applied</returns>
        public static string LimitSQL(string sql)
        {
            if (string.IsNullOrEmpty(sql))
                return "";

            Limitation lim1, lim2, lim3;
            Limitation viewLim = GetCurrentViewLimitation();
            GetCurrentAccountLimitations(out lim1, out lim2, out lim3);
            // Each limitation is applied to the result of the previous one, so later checks see
            // the already rewritten SQL.
            if (lim1 != null && sql.Contains(lim1.Type.TableName))
                sql = ApplyWhereClause(sql, lim1.WhereClause);
            if (lim2 != null && sql.Contains(lim2.Type.TableName))
                sql = ApplyWhereClause(sql, lim2.WhereClause);
            if (lim3 != null && sql.Contains(lim3.Type.TableName))
                sql = ApplyWhereClause(sql, lim3.WhereClause);
            if (viewLim != null && sql.Contains(viewLim.Type.TableName))
                sql = ApplyWhereClause(sql, viewLim.WhereClause);

            return sql;
        }

        public static string ApplyWhereClause(string sql, string clause)
        {
            // Returns sql unchanged when the clause is null or empty.
            string operand = " AND ";
            if (string.IsNullOrEmpty(clause))
                return sql;

            // the sql statement must be all in one line so that the
            // s.Contains test will always work
            sql = sql.Replace("\r\n", " ");
            // Collapses CRLF and tabs so keywords surrounded by spaces can be found; a lone LF is
            // left as is.
            sql = sql.Replace("\t", " ");

            // Replace rewrites every " WHERE ", including those in subqueries, not only the first.
            if (sql.Contains(" WHERE "))
            {
                return sql.Replace(" WHERE ", " WHERE (" + clause + ") " + operand);
            }
            else if (sql.Contains(" GROUP BY "))
            {
                // With UNION the clause is inserted before the ") GROUP BY" that closes the
                // wrapped union, so it sits inside the outer parentheses.
                if (sql.Contains(" UNION "))
                    return sql.Replace(") GROUP BY ", " WHERE (" + clause + ")) GROUP BY ");
                return sql.Replace(" GROUP BY ", " WHERE (" + clause + ") GROUP BY ");
            }
            else if (sql.Contains(" ORDER BY "))
            {
                if (sql.Contains(" UNION "))
                    return sql.Replace(") ORDER BY ", " WHERE (" + clause + ")) ORDER BY ");
                return sql.Replace(" ORDER BY ", " WHERE (" + clause + ") ORDER BY ");
            }
            else if (sql.Contains(" UNION "))
            {
                // With UNION and no WHERE, GROUP BY or ORDER BY, the text ") WHERE (clause)) " is
                // appended, which assumes the statement was opened with matching parentheses.
                return sql + ") WHERE (" + clause + ")) ";
            }
            else
            {
                return sql + " WHERE (" + clause + ") ";
            }
        }

        /// <summary>
        /// Helper method that justs puts the limitation IDs in a list.
        /// </summary>
        public static List<int> GetCurrentListOfLimitationIDs()
        {
            // Order is account limitations 1 to 3, then the view limitation; null slots are
            // skipped.
            List<int> limits = new List<int>();
            Limitation lim1, lim2, lim3, viewLim;
            GetCurrentAccountLimitations(out lim1, out lim2, out lim3);
            viewLim = GetCurrentViewLimitation();

            if (lim1 != null) limits.Add(lim1.LimitationID);
            if (lim2 != null) limits.Add(lim2.LimitationID);
            if (lim3 != null) limits.Add(lim3.LimitationID);
            if (viewLim != null) limits.Add(viewLim.LimitationID);
            return limits;
        }

        /// <summary>
        /// Will get the ID of the limitation currently in play on the current view.
        /// </summary>
        /// <returns>The view limitation's ID or zero if there is no current view.</returns>
        public static int GetCurrentViewLimitationID()
        {
            // With no HTTP context, as in unit tests, zero means no view limitation.
            if (HttpContext.Current == null)
                return 0; // just for unit testing
            
            // The ViewInfo is looked up in the request items under its type name.
            ViewInfo viewInfo = HttpContext.Current.Items[typeof(ViewInfo).Name] as ViewInfo;

            if (viewInfo != null)
            {
                return viewInfo.LimitationID;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Get the current NetObject limitation
        /// </summary>
        public static Limitation GetCurrentViewLimitation()
        {
            int limitationID = GetCurrentViewLimitationID();
            return (limitationID > 0 ? GetLimitationByID(limitationID) : null);
        }

        /// <summary>
        /// Get the current ProfileBase 
        /// </summary>
        private static ProfileBase CurrentProfile
        {
            get
            {
                if (HttpContext.Current == null)
                    return null; // just for unit testing

                return HttpContext.Current.Profile;
            }
        }
            
        /// <summary>
        /// Creates a new limitation with the specified type and criteria.  If a limitation already
        /// exists with the same type and criteria, that one will be returned.
        /// </summary>
        /// <param name="type">Type of limitation to create.</param>
        /// <param name="items">Filter criteria for the new limitation.</param>
        public static Limitation CreateNewLimitation(LimitationType type, string[] items)
        {
            return LimitationDAL.CreateNewLimitation(type, items);
        }

        public static Limitation GetLimitationByID(int id)
        {
            // Cached per request under "Limitation:" plus the ID, so repeated lookups in one
            // request hit the data layer once.
            return RequestCache.Get<Limitation>("Limitation:" + id, delegate { return LimitationDAL.GetLimitationByID(id); });
        }

        public static void DeleteLimitation(Limitation limit)
        {
            LimitationDAL.DeleteLimitation(limit.LimitationID);
        }

        public static void DeleteLimitation(int limitationID)
        {
            LimitationDAL.DeleteLimitation(limitationID);
        }

        #endregion

        #region Properties and Instance Methods

        #region Constructors

        private Limitation()
        {
        }

        /// <summary>
        /// The items array is copied so later changes by the caller do not alter this limitation; a
        /// null items array throws.
        /// </summary>
        internal Limitation(LimitationType type, int limitID, string[] items, string sqlWhereClause)
        {
            _type = type;
            _limitationID = limitID;
            _items = new string[items.Length];
            items.CopyTo(_items, 0);
            _whereClause = sqlWhereClause;
        }

        #endregion

        #region Members and Properties

        private LimitationType _type;
        private int _limitationID;
        private String[] _items;
        private String _whereClause;
        private static readonly ValteMex.Logging.Log myLog = new ValteMex.Logging.Log();

        ///<summary>
        ///Returns id of limitation in the database
        ///</summary>
        public int LimitationID
        {
            get { return _limitationID; }
        }

        /// <summary>
        /// Indicates whether this is a child, identifier, or pattern limitation.  Identifier and pattern limitations
        /// are associated with a type of NetObject (node, volume, etc.) and a key database column identifying that
        /// NetObject (such as NodeID, VolumeName, APID, or InterfaceName).  Specifically, child limitations filter by
        /// the NODE ID of the NetObject, while identifier and pattern limitations filter by the specific key column.
        /// </summary>
        public LimitationType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Safely returns a copy of the items in this limitation.
        /// </summary>
        public string[] Items
        {
            get
            {
                if (_items == null) return null;
                String[] copy = new String[_items.Length];
                _items.CopyTo(copy, 0);
                return copy;
            }
        }

        /// <summary>
        /// the Where Clause of the SQLcommand that defines this limitation
        /// </summary>
        public string WhereClause
        {
            get
            {
                // Pattern limitations have their clause passed through GetUnicodeCondition; other
                // methods return the stored clause as is.
                if (_type.Method == LimitationMethod.Pattern)
                {
                    return ValteMex.Orion.Core.Common.CommonHelper.GetUnicodeCondition(_whereClause);
                }
                else
                    return _whereClause;
            }
        }



        /// <summary>
        /// The Where Clause of the SQLcommand that defines this limitation. The unicode prefix (N) for CustomSQL
        /// limitations will not be added.
        /// This method serves for data lookups to check that the NodeID being unassigned in NodeManagementDAL 
        /// is really there in the database.
        /// </summary>
        public string WhereClauseNoUnicodePrefix
        {
            get
            {
                return _whereClause;
            }
        }

        /// <summary>
        /// Indicates whether this limitation applies to SWIS-enabled modules and (therefore) a SWIS connection is needed
        /// to retrieve items to which this limitation applies.
        /// </summary>
        public bool IsSwisLimitation
        {
            get { return _type.IsSwisLimitation; }
        }

        #endregion

        #region Public Instance Methods and Functions

        /// <summary>
        /// Gets the NetObject IDs to which this limitation applies.
        /// </summary>
        /// <returns>An array of NetObject IDs that can be parsed with NetObjectFactory.</returns>
        public string[] GetNetObjectIDs()
        {
            // Cached per request under the limitation ID; Update clears this entry.
            return RequestCache.Get<string[]>("LimitationNetObjects:" + _limitationID, delegate { return LimitationDAL.GetNetObjectIDs(this); });
        }

        /// <summary>
        /// Gets the display name(s) for the NetObject(s) to which this limitation applies.
        /// </summary>
        /// <returns>An array of strings.</returns>
        public string[] GetDisplayNames()
        {
            // Identifier and pattern limitations just use the items of the limitation,
            // not any display name, since that's all they have (other than the NetObject criteria,
            // which really aren't referenced "by name").
            if (Type.Method == LimitationMethod.Pattern)
                return Items;

            // Status items are parsed as OBJECT_STATUS names or numbers and shown as localized
            // text; a value that does not parse throws.
            if(Type.FieldName.Equals("Status", StringComparison.InvariantCultureIgnoreCase))
            {
                String[] names = new String[_items.Length];
                _items.CopyTo(names, 0);

                for (int i = 0; i < names.Length; ++i)
                {
                    names[i] = new ValteMex.Orion.Web.DisplayTypes.Status((ValteMex.Orion.Web.DisplayTypes.OBJECT_STATUS)Enum.Parse(typeof(ValteMex.Orion.Web.DisplayTypes.OBJECT_STATUS), names[i])).ToLocalizedString();
                    // A localized text equal to Int32.MinValue's string form is shown as empty.
                    if (names[i] == Int32.MinValue.ToString())
                        names[i] = string.Empty; 
                }
                return names;
            }            
            
            return LimitationDAL.GetDisplayNames(this);
        }

        public Dictionary<string, string> GetNameValuePairs()
        {
            // For Status, every OBJECT_STATUS value is listed, keyed by its integer value, not
            // only this limitation's items.
            if (Type.FieldName.Equals("Status", StringComparison.InvariantCultureIgnoreCase))
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                ValteMex.Orion.Web.DisplayTypes.Status statusValue;
                foreach (ValteMex.Orion.Web.DisplayTypes.OBJECT_STATUS status in Enum.GetValues(typeof(ValteMex.Orion.Web.DisplayTypes.OBJECT_STATUS)))
                {
                    statusValue = new ValteMex.Orion.Web.DisplayTypes.Status(status);
                    result.Add(((int)status).ToString(), statusValue.ToLocalizedString());
                }
                return result;
            }

            
            return LimitationDAL.GetNameValuePairs(this);
        }

        public void Update(string[] items)
        {
            // Both cache entries are cleared before the update so later reads in the same request
            // reload from the database.
            RequestCache.Forget("LimitationNetObjects:" + _limitationID);
            RequestCache.Forget("Limitation:" + _limitationID);

            LimitationDAL.Update(this, items);
        }

        /// <summary>
        /// Equality and the hash code use only LimitationID, so two instances with the same ID are
        /// equal whatever their items.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Limitation))
                return false;

            return (((Limitation)obj).LimitationID == LimitationID);
        }

        public override int GetHashCode()
        {
            return LimitationID.GetHashCode();
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Thrown when the current user's account limitations prevent an operation.
    /// </summary>
    public class AccountLimitationException : Exception
    {
        public AccountLimitationException() : base(DEFAULT_MESSAGE) { }
        public AccountLimitationException(string message) : base(message) { }

        private static readonly string DEFAULT_MESSAGE = "The current user's account limitations prevent this operation.";
    }
}
