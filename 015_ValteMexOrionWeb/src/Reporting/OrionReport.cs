/*
 * Reads a saved report definition from XML and turns it into a SQL query that it runs against the
 * database. Load fills the instance's properties from the Report element. BuildQuery then picks a
 * schema and a config by matching the start of ReportTypeDescription, and gets SELECT, FROM,
 * WHERE, GROUP BY and ORDER BY clauses from a query wrapper fed with FieldsXML and FilterXML. It
 * caches those clauses by signature, then adds time-range, grouping, TOP and time-zone
 * adjustments. GetData and GetSortedReader pass the text through macro parsing and
 * Limitation.LimitSQL before running it. SetPeriod must run before any time clause is formed,
 * because it recomputes Starting and Ending.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using ValteMex.InformationService.Contract2;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models;
using ValteMex.Orion.Web.Charting;

namespace ValteMex.Orion.Web.Reporting
{
    /// <summary>
    /// One report definition plus the logic that builds its SQL; the constructor is private, so
    /// instances only come from Load.
    /// </summary>
    public class OrionReport
    {
        /// <summary>
        /// Fallback for both the schema name and the config name when no prefix in the two lookup
        /// maps matches ReportTypeDescription. GetCombinedSchema also uses it as the base schema
        /// whose custom properties are merged into module schemas.
        /// </summary>
        private const string DEFAULT_SCHEMA_NAME = "OrionReportWriter";
        private static readonly Log log = new Log();

        private static readonly object historicalViewsByDaysLock = new object();
        private static Dictionary<string, string> historicalViewsByDays;
        private static Dictionary<string, string> HistoricalViewsByDays
        {
            get
            {
                // The first caller inside the lock assigns the field before running the query, so
                // the map is built at most once. If the query throws, the rows read so far stay in
                // the map and it is never reloaded.
                lock (historicalViewsByDaysLock)
                {
                    if (historicalViewsByDays == null)
                    {
                        historicalViewsByDays = new Dictionary<string, string>();
                        // Pairs each view with a companion view named the same plus "ByDays". The
                        // first column is the base name (the key) and the second is the companion
                        // (the value); for example, views Foo and FooByDays give ("Foo",
                        // "FooByDays").
                        string sql = @"
SELECT V2.name, V1.name FROM SYS.VIEWS AS V1
JOIN SYS.VIEWS AS V2 ON (V2.name = SUBSTRING(V1.name, 1, LEN(V1.Name) - LEN('ByDays')))
WHERE (V1.name LIKE '%ByDays')

ORDER BY V1.name
";
                        try
                        {
                            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
                            using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                            {
                                while (reader.Read())
                                {
                                    // Add throws on a repeated base name; the catch below logs it
                                    // and keeps the rows already added.
                                    historicalViewsByDays.Add(reader.GetString(0), reader.GetString(1));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            log.ErrorFormat("Error during read historical view names: {0}", ex);
                        }
                    }
                }

                return historicalViewsByDays;
            }
        }

        private static Dictionary<string, string> historicalFunctionsByDays;
        private static Dictionary<string, string> HistoricalFunctionsByDays
        {
            get
            {
                // Unlike the views map, the result is assigned only after every row is read. A
                // failed read leaves the field null, so the next access tries again and callers
                // get an empty map in the meantime.
                if (historicalFunctionsByDays == null)
                {
                    Dictionary<string, string> functionsByDays = new Dictionary<string, string>();
                    // Pairs each view with a routine named the same plus "ByDaysFnc". BuildQuery
                    // calls that routine with the start and end dates in place of the view.
                    string sql = @"
SELECT V2.name, V1.ROUTINE_NAME FROM INFORMATION_SCHEMA.ROUTINES AS V1
JOIN SYS.VIEWS AS V2 ON (V2.name = SUBSTRING(V1.ROUTINE_NAME, 1, LEN(V1.ROUTINE_NAME) - LEN('ByDaysFnc')))
WHERE (V1.ROUTINE_NAME LIKE '%ByDaysFnc')

ORDER BY V1.ROUTINE_NAME
";
                    try
                    {
                        using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
                        using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                        {
                            while (reader.Read())
                            {
                                functionsByDays.Add(reader.GetString(0), reader.GetString(1));
                            }
                        }
                        historicalFunctionsByDays = functionsByDays;
                    }
                    catch (Exception ex)
                    {
                        log.ErrorFormat("Error during read historical view names: {0}", ex);
                    }
                }

                // An empty map makes the function-swapping loop in BuildQuery do nothing.
                return historicalFunctionsByDays ?? new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Generated clauses shared by all instances, keyed by a SHA1 hex signature of schema text,
        /// fields XML and filter XML. BuildQuery locks on this dictionary itself, and entries are
        /// never removed.
        /// </summary>
        private static Dictionary<string, C1DataContent> c1HashDataContent = new Dictionary<string, C1DataContent>();

        public string Filename { get; set; }
        public string ReportType { get; set; }
        public string ReportTypeDescription { get; set; }
        public string Schema { get; set; }
        public string ModuleTitle { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string Description { get; set; }
        public string Footer { get; set; }
        public OrionReportOrientation Orientation { get; set; }
        public string Sql { get; set; }
        public bool CookedData { get; set; }
        public string Group { get; set; }
        /// <summary>
        /// TopCount is used only when TopMode is Count and TopPercent only when it is Percent; any
        /// other mode adds no TOP.
        /// </summary>
        public OrionReportTopMode TopMode { get; set; }
        public int TopCount { get; set; }
        public int TopPercent { get; set; }
        public string Icon { get; set; }
        public bool AllowOnWeb { get; set; }
        /// <summary>
        /// Load sets this to true only when Icon is "HISTORY" (any case) and the optional
        /// GroupByDays attribute is not false.
        /// </summary>
        public bool GroupByDays { get; set; }

        /// <summary>
        /// Each holds the whole QUERY element as XML text, or null when the file has none. Both
        /// feed the query wrapper and the cache key, and ApplyLayoutGroupingSort parses FieldsXML.
        /// </summary>
        public string FieldsXML { get; set; }
        public string FilterXML { get; set; }
        /// <summary>
        /// Selects how SetPeriod derives Starting and Ending: Relative parses RelativeTimeFrame,
        /// Named parses NamedTimeFrame, and Specific keeps the dates read from the file.
        /// </summary>
        public OrionReportTimeFrame TimeFrame { get; set; }
        public string NamedTimeFrame { get; set; }
        public string RelativeTimeFrame { get; set; }
        public DateTime Starting { get; set; }
        public DateTime Ending { get; set; }
        /// <summary>
        /// Grouping must be a key of GroupingTypes, matched after upper-casing. GroupPosition
        /// "Beginning" puts the grouping column first; any other value puts it last.
        /// </summary>
        public string Grouping { get; set; }
        public string GroupPosition { get; set; }
        public List<OrionReportField> Fields { get; set; }
        public List<OrionReportLayoutGroup> LayoutGroupings { get; set; }

        /// <summary>
        /// Keys are matched case-insensitively as prefixes of ReportTypeDescription, and the first
        /// matching entry in enumeration wins. Values are schema names without the ".Schema"
        /// extension, resolved against the install path. The constructor adds or overrides entries
        /// for registered modules.
        /// </summary>
        private readonly Dictionary<string, string> ReportTypeDescriptionToSchema
            = new Dictionary<string, string>
                   {
                       { "Netflow", "NetflowTrafficAnalysis\\Netflow-OrionReportWriter" },
                       { "VoIP", "Voip-OrionReportWriter" },
                       { "Historical - VoIP QoS", "VoIPQoS" },
                       { "Historical - VoIP Nodes Availability", "VoipNodesAvailability" },
                       { "APM:", "APM-OrionReportWriter" },
                       { "Wireless", "Wireless" },
                       { "EnergyWise Historical", "EnergyWise" },
                       { "EnergyWise Current", "EnergyWiseCurrent"},
                       { "Groups:", "Containers-OrionReportWriter"}
                   };

        /// <summary>
        /// Matched the same way as the schema map, but the values name ".cfg" files. Prefixes found
        /// only in the schema map, such as "Wireless", get their own schema with the default
        /// config.
        /// </summary>
        private readonly Dictionary<string, string> ReportTypeDescriptionToConfig =
            new Dictionary<string, string>
                {
                    { "Netflow", "Netflow-OrionReportWriter" },
                    { "VoIP", "Voip-OrionReportWriter" },
                    { "Historical - VoIP QoS", "Voip-OrionReportWriter" },
                    { "Historical - VoIP Nodes Availability", "Voip-OrionReportWriter" },
                    { "APM:", "APM-OrionReportWriter" },
                    { "Groups:", "Containers-OrionReportWriter" },
                };

        /// <summary>
        /// Matches each run of digits; IncrementOrdinals uses it to shift ORDER BY column ordinals.
        /// </summary>
        private static System.Text.RegularExpressions.Regex numberMatcher = new System.Text.RegularExpressions.Regex("\\d+", System.Text.RegularExpressions.RegexOptions.Compiled);

        /// <summary>
        /// Each entry gives the alias of the added column and the SQL expression computed from
        /// DateTime. HOUR casts the datetime to a float day count, multiplies by 24, floors and
        /// divides back, so 10:45 becomes 10:00. MONTH and YEAR build an "MM/01/YYYY" or
        /// "01/01/YYYY" string read with style 101. WEEK, QUARTER and DAY OF WEEK yield integers,
        /// not dates.
        /// </summary>
        private static readonly Dictionary<string, GroupingType> GroupingTypes =
            new Dictionary<string, GroupingType>
                {
                    { "HOUR", new GroupingType("SummaryDateTime", "Convert(DateTime,Floor(Cast((DateTime) as Float)*24)/24,0)") },
                    { "DATE", new GroupingType("SummaryDate", "Convert(DateTime,Floor(Cast((DateTime) as Float)),0)") },
                    { "MONTH", new GroupingType("SummaryMonth", "CONVERT(DateTime, LTrim(MONTH(DateTime)) + '/01/' + LTrim(YEAR(DateTime)), 101)") },
                    { "WEEK", new GroupingType("SummaryWeek", "DatePart(Week,(DateTime))") },
                    { "QUARTER", new GroupingType("SummaryQuarter", "DatePart(Quarter,(DateTime))") },
                    { "YEAR", new GroupingType("SummaryYear", "CONVERT(DateTime, '01/01/' + LTrim(YEAR(DateTime)), 101)") },
                    { "DAY OF WEEK", new GroupingType("SummaryDOW", "DatePart(WeekDay,(DateTime))") },
                };

        /// <summary>
        /// Copies every module report type into both lookup maps, overriding built-in entries that
        /// share a prefix.
        /// </summary>
        private OrionReport()
        {
            foreach (var module in OrionModuleManager.GetReportTypes())
            {
                ReportTypeDescriptionToConfig[module.TypeDescriptionPrefix] = module.ConfigFile;
                ReportTypeDescriptionToSchema[module.TypeDescriptionPrefix] = module.SchemaFile;
            }
        }

        /// <summary>
        /// Reads every setting from attributes of the root Report element. The bool and int casts
        /// and the .Value reads throw when CookedData, TopXCount, TopXPercent, Starting_DateTime or
        /// Ending_DateTime is missing, so those attributes are required.
        /// </summary>
        public static OrionReport Load(string filename)
        {
            var doc = TokenSubstitution.LoadXDoc(filename);
            var report = new OrionReport
                             {
                                 Filename = Path.GetFileNameWithoutExtension(filename),
                                 ReportType = (string)doc.Element("Report").Attribute("Type"),
                                 ReportTypeDescription = (string)doc.Element("Report").Attribute("TypeDescription"),
                                 Schema = (string)doc.Element("Report").Attribute("Schema"),
                                 ModuleTitle = (string)doc.Element("Report").Attribute("ModuleTitle"),
                                 Title = (string)doc.Element("Report").Attribute("Title"),
                                 Subtitle = (string)doc.Element("Report").Attribute("SubTitle"),
                                 Group = (string)doc.Element("Report").Attribute("Group"),
                                 Description = (string)doc.Element("Report").Attribute("Description"),
								 Footer = (string)doc.Element("Report").Attribute("Footer"),
                                 Sql = (string)doc.Element("Report").Attribute("SQL"),
                                 CookedData = (bool)doc.Element("Report").Attribute("CookedData"),
                                 Orientation = Helpers.AttributeAsEnum<OrionReportOrientation>(doc.Element("Report"), "Orientation"),
                                 Icon = (string)doc.Element("Report").Attribute("Icon"),
                                 TopMode = Helpers.AttributeAsEnum<OrionReportTopMode>(doc.Element("Report"), "TopX"),
                                 TopCount = (int)doc.Element("Report").Attribute("TopXCount"),
                                 TopPercent = (int)doc.Element("Report").Attribute("TopXPercent"),
                                 TimeFrame = Helpers.AttributeAsEnum<OrionReportTimeFrame>(doc.Element("Report"), "Time_Frame"),
                                 NamedTimeFrame = (string)doc.Element("Report").Attribute("Named_Time_Frame"),
                                 RelativeTimeFrame = (string)doc.Element("Report").Attribute("Relative_Time_Frame"),
                                 Starting = ParseDateTime((string)doc.Element("Report").Attribute("Starting_DateTime").Value),
                                 Ending = ParseDateTime((string)doc.Element("Report").Attribute("Ending_DateTime").Value),
                                 AllowOnWeb = true
                             };

            // Web is optional; when it is absent the report stays allowed on the web.
            var webProp = doc.Element("Report").Attribute("Web");
            if (webProp != null)
            {
                report.AllowOnWeb = (bool)webProp;
            }

            // Icon must be present, since Equals is called on it; for example, "history" gives
            // true.
            report.GroupByDays = report.Icon.Equals("HISTORY", StringComparison.InvariantCultureIgnoreCase);

            var groupByDays = doc.Element("Report").Attribute("GroupByDays");
            if (groupByDays != null)
            {
                // The &= lets the attribute only switch grouping off. Icon HISTORY with
                // GroupByDays="false" gives false, and another icon with "true" stays false.
                report.GroupByDays &= (bool)groupByDays;
            }

            report.Grouping = (string)doc.Element("Report").Attribute("Grouping");
            report.GroupPosition = (string)doc.Element("Report").Attribute("Group_Position");

            // XPathSelectElements returns an empty sequence when nothing matches, so Fields and
            // LayoutGroupings become empty lists rather than null.
            var elements = doc.XPathSelectElements("/Report/Fields/Field");
            if (elements != null)
            {
                report.Fields = elements.Select(elt => new OrionReportField(elt)).ToList();
                TryToFixFieldParserMismatch(report.Fields);
            }

            elements = doc.XPathSelectElements("/Report/LayoutGroups/Group");
            if (elements != null)
                report.LayoutGroupings = elements.Select(elt => new OrionReportLayoutGroup(elt)).ToList();

            var fieldsXML = doc.XPathSelectElement("/Report/QueryBuilder/Fields/QUERY");
            if (fieldsXML != null)
                report.FieldsXML = fieldsXML.ToString();

            var filterXML = doc.XPathSelectElement("/Report/QueryBuilder/Filter/QUERY");
            if (filterXML != null)
                report.FilterXML = filterXML.ToString();

            return report;
        }

        /// <summary>
        /// Parses with the invariant culture and tolerates surrounding whitespace. Text that does
        /// not parse is logged at debug level and replaced by the current local time instead of
        /// throwing.
        /// </summary>
        private static DateTime ParseDateTime(string date)
        {
            DateTime dateTime;
            if (!DateTime.TryParse(date, CultureInfo.InvariantCulture,
                                DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite,
                                out dateTime))
            {
                log.DebugFormat("Unable to parse date and time from string \"{0}\"", date);
                dateTime = System.DateTime.Now;
            }

            return dateTime;
        }

        /// <summary>
        /// Builds the query from this definition, then runs it through QueryData; the caller owns
        /// the returned reader.
        /// </summary>
        public IDataReader GetData(string orderBy, string grouping, string filter, Dictionary<string, object> macroContext)
        {
            string queryString = BuildQuery(orderBy, grouping, filter);
            return QueryData(queryString, orderBy, grouping, filter, macroContext);
        }

        /// <summary>
        /// The replacement acts on the complete built text before macros and limiting, and covers
        /// every ordinal occurrence. string.Replace throws if replaceStr is empty.
        /// </summary>
        public IDataReader GetData(string orderBy, string grouping, string filter, Dictionary<string, object> macroContext, string replaceStr, string replaceWith)
        {
            string queryString = BuildQuery(orderBy, grouping, filter);
            queryString = queryString.Replace(replaceStr, replaceWith);
            return QueryData(queryString, orderBy, grouping, filter, macroContext);
        }

        /// <summary>
        /// Macros are expanded before LimitSQL so that the limiting sees the final text. Only
        /// SqlException is logged, with the query and its inputs, and it is rethrown unchanged.
        /// </summary>
        public IDataReader QueryData(string query, string orderBy, string grouping, string filter, Dictionary<string, object> macroContext)
        {
            if (macroContext != null)
                query = Macros.ParseDataMacros(query, macroContext, false, false);

            query = Limitation.LimitSQL(query);

            using (var sqlCmd = SqlHelper.GetTextCommand(query))
            {
                try
                {
                    return SqlHelper.ExecuteReader(sqlCmd);
                }
                catch (SqlException ex)
                {
                    log.ErrorFormat(@"Error executing query for report {0} with orderBy [{1}], grouping [{2}], filter [{3}].
Query:{4}
Exception:{5}", Filename, orderBy, grouping, filter, query, ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Time literals are written as OLE Automation day numbers minus 2, because that format
        /// counts from 1899-12-30 and SQL Server's float datetime counts from 1900-01-01. For
        /// example, 2020-01-01 is 43831 and is written as 43829.
        /// </summary>
        internal string UpdateTimeFrame(string query)
        {
            string dates = string.Format(" BETWEEN {0} AND {1} ",
                                      (this.Starting.ToOADate() - 2).ToString(CultureInfo.InvariantCulture),
                                      (this.Ending.ToOADate() - 2).ToString(CultureInfo.InvariantCulture));

            // Only when the query holds a BETWEEN built from the current dates does SetPeriod
            // recompute them; that text is then replaced with the new range. A match at index 0 is
            // not counted.
            if (query.IndexOf(dates) > 0)
            {
                SetPeriod();
                string oldDates = string.Format(" BETWEEN {0} AND {1} ",
                                      (this.Starting.ToOADate() - 2).ToString(CultureInfo.InvariantCulture),
                                      (this.Ending.ToOADate() - 2).ToString(CultureInfo.InvariantCulture));
                query = query.Replace(dates, oldDates);
            }
            return query;
        }

        /// <summary>
        /// Runs the query into an in-memory DataTable and sorts it there rather than in SQL. The
        /// sorted view is copied to a new table whose reader is returned, and a null table gives a
        /// null reader.
        /// </summary>
        public IDataReader GetSortedReader(string query, string orderBy, string grouping, string filter, Dictionary<string, object> macroContext)
        {
                query = UpdateTimeFrame(query);

                if (macroContext != null)
                    query = Macros.ParseDataMacros(query, macroContext, false, false);

                query = Limitation.LimitSQL(query);

                using (var sqlCmd = SqlHelper.GetTextCommand(query))
            {
                try
                {
                    DataTable table = SqlHelper.ExecuteDataTable(sqlCmd);

                    if (table == null)
                        return null;

                    // orderBy uses DataView sort syntax, such as "Caption ASC, Status DESC"; an
                    // empty string leaves the rows in query order.
                    table.DefaultView.Sort = orderBy;

                    return Orion.Web.Reporting.ReportRunner.CreateTableFromView(table.DefaultView).CreateDataReader();
                }
                catch (SqlException ex)
                {
                    log.ErrorFormat(@"Error executing query for report {0} with orderBy [{1}], grouping [{2}], filter [{3}].
Query:{4}
Exception:{5}", Filename, orderBy, grouping, filter, query, ex);
                    throw;
                }
            }
        }

        public OrionReportField GetField(DataColumn column)
        {
            return GetField(column.ColumnName);
        }

        /// <summary>
        /// Compares names case-insensitively and returns null when no field matches.
        /// </summary>
        public OrionReportField GetField(string columnName)
        {
            return Fields.Find(f => f.Name.Equals(columnName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// When orderBy is non-empty, layout grouping columns are put in front of it first. The
        /// rest of the method assembles the clauses, each later step changing only local copies of
        /// the cached strings.
        /// </summary>
        public string BuildQuery(string orderBy, string grouping, string filter)
        {
            if (!string.IsNullOrEmpty(orderBy))
                ApplyLayoutGroupingSort(grouping, ref orderBy);

            // SQL-type reports return their stored text unchanged, so filter, grouping and the
            // adjusted orderBy are ignored, although ApplyLayoutGroupingSort may already have
            // replaced LayoutGroupings.
            if (this.ReportType == "SQL")
                return this.Sql;

            // Must run before AddTimeClause and the ByDays function calls, which format Starting
            // and Ending.
            this.SetPeriod();

            // the schema file contains the table definitions for reports (there is no way to tell c1 to use an existing connection)
            var kvpSchemaLookup = ReportTypeDescriptionToSchema.FirstOrDefault(pair => ReportTypeDescription.StartsWith(pair.Key, StringComparison.OrdinalIgnoreCase));
            // FirstOrDefault on a KeyValuePair sequence yields a pair with a null Value when
            // nothing matches, which sends the ?? to the default name.
            string orSchemaName = kvpSchemaLookup.Value ?? DEFAULT_SCHEMA_NAME;
            string orSchemaFile = string.Empty;
            string reportSchemaContent = string.Empty;

            // For a module schema, the default schema's custom properties are merged into it. An
            // empty merge result means the merge failed, and the module file is then read as it
            // is.
            if (!orSchemaName.Equals(DEFAULT_SCHEMA_NAME, StringComparison.InvariantCultureIgnoreCase))
            {
                reportSchemaContent = GetCombinedSchema(orSchemaName);
                if (string.IsNullOrEmpty(reportSchemaContent))
                    orSchemaFile = Path.Combine(OrionConfiguration.InstallPath, orSchemaName + ".Schema");
            }
            else
            {
                orSchemaFile = Path.Combine(OrionConfiguration.InstallPath, orSchemaName + ".Schema");
            }

            // the config file contains the table definitions and relationships
            var kvpConfigLookup = ReportTypeDescriptionToConfig.FirstOrDefault(pair => ReportTypeDescription.StartsWith(pair.Key, StringComparison.OrdinalIgnoreCase));
            string orConfigName = kvpConfigLookup.Value ?? DEFAULT_SCHEMA_NAME;

            // The config is loaded on every call; only its HistoricalTables list is used below.
            var config = OrionReportConfiguration.Load(Path.Combine(OrionConfiguration.InstallPath, orConfigName + ".cfg"));
            // The path is set only for the default schema or after a failed merge; otherwise the
            // merged text is already in reportSchemaContent.
            if (!String.IsNullOrEmpty(orSchemaFile))
            {
                using (var file = new StreamReader(orSchemaFile))
                    reportSchemaContent = file.ReadToEnd();
            }
            // Any change to the schema text, the fields XML or the filter XML gives a new
            // signature, so stale clauses are never reused.
            var key = reportSchemaContent + this.FieldsXML + FilterXML;
            string signature = BitConverter.ToString(new System.Security.Cryptography.SHA1CryptoServiceProvider().ComputeHash(Encoding.ASCII.GetBytes(key)));
            C1DataContent dataContent;
            // Clause generation runs inside the lock, so concurrent builds are serialized and each
            // signature is generated once.
            lock (c1HashDataContent)
            {
                if (!c1HashDataContent.TryGetValue(signature, out dataContent))
                {
                    dataContent = new C1DataContent();
                    using (var queryWrapper = new C1QueryWrapper())
                    {
                        if (!string.IsNullOrEmpty(reportSchemaContent))
                            queryWrapper.SetSchema(reportSchemaContent);
                        queryWrapper.FieldsLoadFromXML(this.FieldsXML);
                        queryWrapper.FieldsRender();
                        queryWrapper.FilterLoadFromXML(this.FilterXML);
                        queryWrapper.FilterRender();
                        queryWrapper.BuildSQL();

                        dataContent.ClauseSelect = queryWrapper.ClauseSelect;
                        dataContent.ClauseWhere = queryWrapper.ClauseWhere;
                        // Pads parentheses with spaces so that names in joins are space-delimited;
                        // for example, "(Events)" becomes "( Events )", which the " events " check
                        // below can then find.
                        dataContent.ClauseFrom = queryWrapper.ClauseFrom.Replace("(", "( ").Replace(")", " )");
                        dataContent.ClauseGroupBy = queryWrapper.ClauseGroupBy;
                        dataContent.ClauseOrderBy = queryWrapper.ClauseOrderBy;
                    }
                    c1HashDataContent.Add(signature, dataContent);
                }
            }
            
            // group by days in place
            if (this.GroupByDays)
            {
                // C1DataContent is a struct, so these rewrites change only the local copy and the
                // cached clauses keep the original table names. Functions are swapped before
                // views.
                foreach (var pair in HistoricalFunctionsByDays)
                {
                    // Only the first case-insensitive occurrence is examined. It counts only when
                    // the characters on both sides are outside tableNameAllowedChars, so "Foo"
                    // matches in "dbo.Foo" or "[Foo]" but not in "Foo2".
                    var posFrom = dataContent.ClauseFrom.IndexOf(pair.Key, 0, StringComparison.InvariantCultureIgnoreCase);

                    if (posFrom > -1 &&
                        (posFrom == 0 || dataContent.ClauseFrom.IndexOfAny(tableNameAllowedChars, posFrom - 1, 1) == -1) &&
                        (posFrom + pair.Key.Length == dataContent.ClauseFrom.Length || dataContent.ClauseFrom.IndexOfAny(tableNameAllowedChars, posFrom + pair.Key.Length, 1) == -1))
                    {
                            dataContent.ClauseFrom = dataContent.ClauseFrom.Remove(posFrom, pair.Key.Length);
                            // The table becomes a call aliased to the base name, so column
                            // references still resolve. For example, Foo from 2020-01-01 to
                            // 2020-01-08 becomes "FooByDaysFnc('2020-01-01T00:00:00',
                            // '2020-01-08T00:00:00') AS Foo".
                            dataContent.ClauseFrom = dataContent.ClauseFrom.Insert(posFrom, String.Format("{0}('{2:s}', '{3:s}') AS {1}", pair.Value, pair.Key, this.Starting, this.Ending));
                    }
                }

                // After a function swap, the first "Foo" is the start of "FooByDaysFnc", whose
                // next character 'B' fails the boundary test, so the same table is not swapped a
                // second time for a view.
                foreach (var pair in HistoricalViewsByDays)
                {
                    var posFrom = dataContent.ClauseFrom.IndexOf(pair.Key, 0, StringComparison.InvariantCultureIgnoreCase);

                    if (posFrom > -1 &&
                        (posFrom == 0 || dataContent.ClauseFrom.IndexOfAny(tableNameAllowedChars, posFrom - 1, 1) == -1) &&
                        (posFrom + pair.Key.Length == dataContent.ClauseFrom.Length || dataContent.ClauseFrom.IndexOfAny(tableNameAllowedChars, posFrom + pair.Key.Length, 1) == -1))
                    {
                        dataContent.ClauseFrom = dataContent.ClauseFrom.Remove(posFrom, pair.Key.Length);
                        dataContent.ClauseFrom = dataContent.ClauseFrom.Insert(posFrom, String.Format("{0} AS {1}", pair.Value, pair.Key));
                    }
                }
            }

            var clauseSelect = dataContent.ClauseSelect;
            var clauseWhere = dataContent.ClauseWhere;
            var clauseFrom = dataContent.ClauseFrom;
            var clauseGroupBy = dataContent.ClauseGroupBy;
            var clauseOrderBy = dataContent.ClauseOrderBy;

            bool historicalReportFlag = false;
            bool VMStatFlag = false;
            bool customPoller = false;
            // Contains is a case-sensitive substring test, and the loop stops at the first
            // matching config table. VMStatFlag and customPoller are therefore set only when that
            // first match is one of those tables.
            foreach (string table in config.HistoricalTables)
            {
                if (clauseFrom.Contains(table))
                {
                    historicalReportFlag = true;

                    if (table.Equals("VMStatistics"))
                        VMStatFlag = true;
                    if (table.Equals("CUSTOMPOLLERSTATISTICS", StringComparison.InvariantCultureIgnoreCase))
                        customPoller = true;
                    break;
                    
                }
            }
            // Historical data is filtered on DateTime, or on SampleTime for VMStatistics.
            if (historicalReportFlag)
                AddTimeClause(VMStatFlag ? "SampleTime" : "DateTime", ref clauseWhere);

            if (historicalReportFlag)
            {
                // Grouping is added only when the report already has a GROUP BY. A Grouping name
                // not in GroupingTypes throws KeyNotFoundException.
                if (!string.IsNullOrEmpty(Grouping) && !string.IsNullOrEmpty(clauseGroupBy))
                {
                    var gt = GroupingTypes[Grouping.ToUpperInvariant()];
                    var clause = gt.Clause;
                    // Keeps the grouping expression on the same column that the time filter above
                    // uses.
                    if (VMStatFlag) clause = clause.Replace("(DateTime)", "(SampleTime)");
                    if (!string.IsNullOrEmpty(clause))
                    {
                        if (GroupPosition == "Beginning")
                        {
                            // Prepending the column shifts existing ordinals by one; for example,
                            // "2 DESC, 3" becomes "SummaryDate ASC, 3 DESC, 4".
                            clauseSelect = string.Format("{0} AS {1}, {2}", clause, gt.Alias, clauseSelect);

                            // Increment Sort Field if there is an existing sort
                            clauseOrderBy = MaybeJoin(", ", gt.Alias + " ASC", IncrementOrdinals(clauseOrderBy));
                        }
                        else
                        {
                            // Appended last, the new column leaves existing ordinals valid, so it
                            // is only added to the end of ORDER BY.
                            clauseSelect = string.Format("{2}, {0} AS {1}", clause, gt.Alias, clauseSelect);
                            clauseOrderBy = MaybeJoin(", ", clauseOrderBy, gt.Alias + " ASC");
                        }

                        // The full expression goes into GROUP BY because SQL Server does not
                        // accept a SELECT alias there.
                        clauseGroupBy = MaybeJoin(", ", clause, clauseGroupBy);
                    }
                }
            }
            else if (clauseFrom.ToLowerInvariant().Contains(" events "))
            {
                // Non-historical queries on the space-delimited Events table are filtered on
                // EventTime; this relies on the parenthesis padding above.
                AddTimeClause("EventTime", ref clauseWhere);
            }
            else if (clauseFrom.ToLowerInvariant().Contains(" syslog "))
            {
                // Syslog tables use DateTime as their time column.
                AddTimeClause("DateTime", ref clauseWhere);
            }

            // The caller's filter is wrapped in parentheses and ANDed after any time clause, so
            // its own ORs cannot widen the range.
            if (!string.IsNullOrEmpty(filter))
            {
                if (!string.IsNullOrEmpty(clauseWhere))
                {
                    clauseWhere = string.Format("{0} AND ({1})", clauseWhere, filter);
                }
                else
                {
                    clauseWhere = "(" + filter + ")";
                }
            }

            // TOP follows SELECT directly, before any grouping column prepended above; for
            // example, "TOP 10 PERCENT ...".
            if (this.TopMode == OrionReportTopMode.Count)
            {
                clauseSelect = string.Format("TOP {0} {1}", this.TopCount, clauseSelect);
            }
            else if (this.TopMode == OrionReportTopMode.Percent)
            {
                clauseSelect = string.Format("TOP {0} PERCENT {1}", this.TopPercent, clauseSelect);
            }

            //time/date fix
            clauseSelect = clauseSelect.Replace("CustomNodePollerStatus_CustomPollerStatus.DateTime", "DATEADD(hh, DATEDIFF(hh, GETUTCDATE(), GETDATE()) , CustomNodePollerStatus_CustomPollerStatus.DateTime)");
            clauseWhere = clauseWhere.Replace("CustomNodePollerStatus_CustomPollerStatus.DateTime", "DATEADD(hh, DATEDIFF(hh, GETUTCDATE(), GETDATE()) , CustomNodePollerStatus_CustomPollerStatus.DateTime)");

            // Wraps the unprefixed status column to add the current hour offset between GETDATE
            // and GETUTCDATE; a server at UTC+2 gets +2 hours. Occurrences already wrapped above
            // still follow "CustomNodePollerStatus_", so they are skipped and not wrapped twice.
            ReplaceTextNotHavingPrefix(ref clauseSelect, "CustomNodePollerStatus_", "CustomPollerStatus.DateTime", "DATEADD(hh, DATEDIFF(hh, GETUTCDATE(),  GETDATE()) , CustomPollerStatus.DateTime)");
            ReplaceTextNotHavingPrefix(ref clauseWhere, "CustomNodePollerStatus_", "CustomPollerStatus.DateTime", "DATEADD(hh, DATEDIFF(hh, GETUTCDATE(),  GETDATE()) , CustomPollerStatus.DateTime)");

            // The prefixed name contains the unprefixed one, so the else-if keeps the same column
            // from being wrapped twice.
            if (clauseSelect.Contains("CustomNodePollerStatistics_CustomPollerStatistics.DateTime"))
                clauseSelect = clauseSelect.Replace("CustomNodePollerStatistics_CustomPollerStatistics.DateTime", "DATEADD(hh, DATEDIFF(hh, GETUTCDATE(),  GETDATE()) , CustomNodePollerStatistics_CustomPollerStatistics.DateTime)");
            else if (clauseSelect.Contains("CustomPollerStatistics.DateTime")) 
                clauseSelect = clauseSelect.Replace("CustomPollerStatistics.DateTime", "DATEADD(hh, DATEDIFF(hh, GETUTCDATE(),  GETDATE()), CustomPollerStatistics.DateTime)");

            // Same choice for WHERE. If neither name appears but a custom poller statistics table
            // was found, every "DateTime" in WHERE is wrapped, including the time clause added
            // earlier.
            if (clauseWhere.Contains("CustomNodePollerStatistics_CustomPollerStatistics.DateTime"))
                clauseWhere = clauseWhere.Replace("CustomNodePollerStatistics_CustomPollerStatistics.DateTime", "DATEADD(hh, DATEDIFF(hh, GETUTCDATE(),  GETDATE()) , CustomNodePollerStatistics_CustomPollerStatistics.DateTime)");
            else if (clauseWhere.Contains("CustomPollerStatistics.DateTime")) 
                clauseWhere = clauseWhere.Replace("CustomPollerStatistics.DateTime", "DATEADD(hh, DATEDIFF(hh, GETUTCDATE(),  GETDATE()), CustomPollerStatistics.DateTime)");
            else if (customPoller) clauseWhere = clauseWhere.Replace("DateTime", "DATEADD(hh, DATEDIFF(hh, GETUTCDATE(), GETDATE()) , DateTime)");


            // Empty clauses are left out, so a missing WHERE or GROUP BY adds no keyword.
            StringBuilder query = new StringBuilder("SELECT ");
            query.Append(clauseSelect);

            if (!string.IsNullOrEmpty(clauseFrom))
                query.AppendFormat(" FROM {0} ", clauseFrom);

            if (!string.IsNullOrEmpty(clauseWhere))
                query.AppendFormat(" WHERE {0} ", clauseWhere);

            if (!string.IsNullOrEmpty(clauseGroupBy))
                query.AppendFormat(" GROUP BY {0} ", clauseGroupBy);

            // A caller-supplied orderBy, already carrying layout grouping columns, replaces the
            // generated ORDER BY entirely.
            if (!string.IsNullOrEmpty(orderBy))
                query.AppendFormat("ORDER BY {0}", orderBy);
            else if (!string.IsNullOrEmpty(clauseOrderBy))
                query.AppendFormat(" ORDER BY {0} ", clauseOrderBy);
            return query.ToString();
        }

        /// <summary>
        /// Replaces each occurrence of findPattern that is not directly preceded by prefix. The
        /// scan resumes after the inserted or skipped text, so replacement text is never rescanned.
        /// </summary>
        private void ReplaceTextNotHavingPrefix(ref string textToReplace, string prefix, string findPattern, string replacePattern)
        {
            int nextPos = 0;
            int prevPos=0;
            // The > 0 test ends the scan at a match at index 0. prevPos stops the loop if the
            // position fails to advance.
            while ((nextPos = textToReplace.IndexOf(findPattern, nextPos)) > 0 && prevPos!=nextPos)
            {
                prevPos = nextPos;
                if (nextPos >= prefix.Length)
                {
                    if (textToReplace.Substring(nextPos - prefix.Length, prefix.Length) != prefix)
                    {
                        textToReplace = textToReplace.Remove(nextPos, findPattern.Length);
                        textToReplace = textToReplace.Insert(nextPos, replacePattern);
                        nextPos += replacePattern.Length;
                    }
                    else
                    {
                        nextPos += findPattern.Length;
                    }
                }
                else
                {
                    // A match closer to the start than the prefix length cannot carry the prefix,
                    // so it is always replaced.
                    textToReplace = textToReplace.Remove(nextPos, findPattern.Length);
                    textToReplace = textToReplace.Insert(nextPos, replacePattern);
                    nextPos += replacePattern.Length;
                }
            }
        }

        private void ReplaceClauseSelectAndWhere(ref string clauseSelect, ref string clauseWhere, string replaceWhat, string replaceWith)
        {
            clauseSelect = clauseSelect.Replace(replaceWhat, replaceWith);
            clauseWhere = clauseWhere.Replace(replaceWhat, replaceWith);
        }

        /// <summary>
        /// Builds a sort string that lists layout grouping fields first, each as "[Field]" with
        /// DESC when the matching query field has SORT "2", followed by the original sort.
        /// </summary>
        private void ApplyLayoutGroupingSort(string grouping, ref string sort)
        {
            // Reports without query-builder fields, including SQL-type ones, keep the caller's
            // sort unchanged.
            if (string.IsNullOrEmpty(FieldsXML))
                return;

            // A caller grouping such as "Caption ASC, Vendor" replaces LayoutGroupings with
            // Caption and Vendor; only the first word of each entry is kept, so its direction is
            // dropped.
            if (!string.IsNullOrEmpty(grouping))
            {
                LayoutGroupings.Clear();
                foreach (string field in grouping.Split(','))
                {
                    LayoutGroupings.Add(new OrionReportLayoutGroup(field.Trim().Split(' ')[0]));
                }
            }

            if (LayoutGroupings.Count == 0)
                return;

            string delimiter = "";
            StringBuilder queryBuilder = new StringBuilder();
            XDocument filterXMLDoc = XDocument.Parse(FieldsXML);
            foreach (OrionReportLayoutGroup group in LayoutGroupings)
            {
                string sortOrder = "0";
                string groupCaption = "";

                foreach (XElement element in filterXMLDoc.XPathSelectElements("/QUERY/COMPLEX/SIMPLE"))
                {
                    foreach (XElement child in element.Elements())
                    {
                        if (child.Name.LocalName == "SORT")
                        {
                            sortOrder = child.Value;
                        }
                        else if (child.Name.LocalName == "LEFTCAPTION")
                        {
                            groupCaption = child.Value.Replace(" ", "_");
                        }
                    }

                    // A field matches when its LEFTCAPTION, with spaces turned into underscores,
                    // equals the grouping field; for example, "Node Name" matches Node_Name.
                    if (group.Field == groupCaption)
                        break;
                }

                // For example, Caption with SORT 2 and Vendor with SORT 1, plus sort "Status",
                // give "[Caption] DESC,[Vendor] , Status".
                queryBuilder.AppendFormat("{0}[{1}] {2}", delimiter, group.Field, sortOrder == "2" ? "DESC" : "");
                delimiter = ",";
            }

            if (!string.IsNullOrEmpty(sort))
            {
                queryBuilder.AppendFormat(", {0}", sort);
            }

            sort = queryBuilder.ToString();
        }

        /// <summary>
        /// The format "s" writes sortable dates; for example, "( DateTime BETWEEN
        /// '2020-01-01T00:00:00' AND '2020-01-08T00:00:00' ) ", ANDed after any existing WHERE
        /// text.
        /// </summary>
        private void AddTimeClause(string column, ref string clauseWhere)
        {
            string timeClause = string.Format("( {0} BETWEEN '{1:s}' AND '{2:s}' ) ", column, this.Starting, this.Ending);
            clauseWhere = MaybeJoin(" AND ", clauseWhere, timeClause);
        }

        // Increment Ordinals
        private static string IncrementOrdinals(string orderByClause)
        {
            // Adds one to each digit run; for example, "2 DESC, 3" becomes "3 DESC, 4". A digit
            // run too large for int makes int.Parse throw.
            return numberMatcher.Replace(orderByClause, match => (int.Parse(match.Value) + 1).ToString());
        }

        private static string MaybeJoin(string connector, params string[] parts)
        {
            // Drops null and empty parts so no stray connector appears; for example, MaybeJoin(",
            // ", "", "X ASC") gives "X ASC".
            return string.Join(connector, parts.Where(s=>!string.IsNullOrEmpty(s)).ToArray());
        }
        
        /// <summary>
        /// Recomputes Starting and Ending from the time frame; Specific keeps the current values.
        /// Any other enum value throws, because the default label comes before Specific only in
        /// source order.
        /// </summary>
        private void SetPeriod()
        {
            switch (this.TimeFrame)
            {
                case OrionReportTimeFrame.Relative:
                    {
                        string[] split = RelativeTimeFrame.Split(' ');

                        // Text that is not exactly "<number> <unit>" is treated as Specific. A
                        // non-numeric count makes int.Parse throw, and an unknown unit leaves the
                        // dates unchanged.
                        if (split.Length != 2)
                            goto case OrionReportTimeFrame.Specific;
                        int timeFrameInterval = int.Parse(split[0]);

                        switch (split[1].ToLowerInvariant())
                        {
                            // Minute and hour frames end at the top of the next hour; "2 hours" at
                            // 14:20 gives 12:20 to 15:00.
                            case "minutes":
                                Starting = System.DateTime.Now - TimeSpan.FromMinutes(timeFrameInterval);
                                Ending = System.DateTime.Today.AddHours(System.DateTime.Now.Hour + 1);
                                break;
                            case "hours":
                                Starting = System.DateTime.Now - TimeSpan.FromHours(timeFrameInterval);
                                Ending = System.DateTime.Today.AddHours(System.DateTime.Now.Hour + 1);
                                break;
                            // Day and week frames run between midnights and end at today's
                            // midnight, so today's rows fall outside; "7 days" on the 10th gives
                            // the 3rd to the 10th.
                            case "days":
                                Starting = System.DateTime.Today - TimeSpan.FromDays(timeFrameInterval);
                                Ending = System.DateTime.Today;
                                break;
                            case "weeks":
                                Starting = System.DateTime.Today - TimeSpan.FromDays(7 * timeFrameInterval);
                                Ending = System.DateTime.Today;
                                break;
                            // Month frames start on the first of a month; "3 months" on 15 May
                            // gives 1 February up to today's midnight.
                            case "months":
                                Starting = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, 1).AddMonths(-timeFrameInterval);
                                Ending = System.DateTime.Today;
                                break;
                        }
                    }

                    break;
                case OrionReportTimeFrame.Named:
                    {
                        // Both ends start as now and are passed by ref, so Periods.Parse sets them
                        // from the named period.
                        var start = System.DateTime.Now;
                        var end = System.DateTime.Now;
                        string period = this.NamedTimeFrame;
                        ValteMex.Orion.Web.Charting.Periods.Parse(ref period, ref start, ref end);
                        Starting = start;
                        Ending = end;
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException(string.Format("Unexpected value {0} for TimeFrame", this.TimeFrame));
                case OrionReportTimeFrame.Specific:
                    break;
            }
        }

        /// <summary>
        /// Merges the default schema's custom-property view fields and folder fields into the
        /// module schema for Nodes, Interfaces and Volumes, and returns the merged XML. Any error
        /// is logged and gives an empty string, which makes BuildQuery read the module file
        /// directly.
        /// </summary>
        private string GetCombinedSchema(string schema)
        {
            XmlDocument defaultSchema = new XmlDocument();
            XmlDocument moduleSchema = new XmlDocument();
            // With a null resolver, neither load fetches external DTDs or entities.
            defaultSchema.XmlResolver = null;
            moduleSchema.XmlResolver = null;
            try
            {
                defaultSchema.Load(Path.Combine(OrionConfiguration.InstallPath, DEFAULT_SCHEMA_NAME + ".Schema"));
                moduleSchema.Load(Path.Combine(OrionConfiguration.InstallPath, schema + ".Schema"));
                UpdateViewFields(defaultSchema, moduleSchema, schema, "Nodes");
                UpdateViewFields(defaultSchema, moduleSchema, schema, "Interfaces");
                UpdateViewFields(defaultSchema, moduleSchema, schema, "Volumes");

                UpdateFolders(defaultSchema, moduleSchema, schema, "Nodes");
                UpdateFolders(defaultSchema, moduleSchema, schema, "Interfaces");
                UpdateFolders(defaultSchema, moduleSchema, schema, "Volumes");
            }
            catch (Exception e)
            {
                log.ErrorFormat("Error updating report schema {0}.\nException:{1}", Path.Combine(OrionConfiguration.InstallPath, schema + ".Schema"), e);
                return string.Empty;
            }

            return moduleSchema.OuterXml;
        }

        /// <summary>
        /// Copies each VIEWFIELD of the table's view from the default schema into the module's view
        /// when the module lacks that FIELDNAME and the field is listed as a custom property. It
        /// returns early when either schema has no such view.
        /// </summary>
        private static void UpdateViewFields(XmlNode defaultSchema, XmlDocument moduleSchema, string schema, string tableName)
        {
            var parentNode = moduleSchema.SelectSingleNode(String.Format("/SCHEMA/VIEWS/VIEW[VIEWNAME='{0}']/VIEWFIELDS", tableName));
            if (parentNode == null)
                return;
            var sourceNode = defaultSchema.SelectSingleNode(String.Format("/SCHEMA/VIEWS/VIEW[VIEWNAME='{0}']/VIEWFIELDS", tableName));
            if (sourceNode == null)
                return;

            foreach (XmlNode node in sourceNode.ChildNodes)
            {
                // A child without FIELDNAME throws here, which makes GetCombinedSchema fail and
                // return empty.
                var name = node.SelectSingleNode("FIELDNAME").InnerText;
                if (moduleSchema.SelectSingleNode(String.Format("/SCHEMA/VIEWS/VIEW[VIEWNAME='{0}']/VIEWFIELDS/VIEWFIELD[FIELDNAME='{1}']", tableName, name)) == null)
                {
                    if (IsCustomProperty(defaultSchema, tableName, name))
                    {
                        parentNode.AppendChild(moduleSchema.ImportNode(node, true));
                    }
                }
            }
        }

        /// <summary>
        /// Makes sure the module schema has a Custom Properties folder under the table's folder,
        /// then appends each default FOLDERFIELD whose NAME the module lacks.
        /// </summary>
        private void UpdateFolders(XmlNode defaultSchema, XmlDocument moduleSchema, string schema, string tableName)
        {
            string folderName = GetFolderName(tableName);
            var parentNode = moduleSchema.SelectSingleNode(String.Format("SCHEMA/FOLDER/SUBFOLDERS/FOLDER[FOLDERNAME='{0}']/SUBFOLDERS/FOLDER[FOLDERNAME='Custom Properties']", folderName));
            var sourceNode = defaultSchema.SelectSingleNode(String.Format("SCHEMA/FOLDER/SUBFOLDERS/FOLDER[FOLDERNAME='{0}']/SUBFOLDERS/FOLDER[FOLDERNAME='Custom Properties']/FOLDERFIELDS", folderName));

            // The folder is created only when the default schema has one to copy from.
            if (parentNode == null && sourceNode != null)
            {
                // If the module has no folder for this table at all, nothing is added.
                XmlNode root = moduleSchema.SelectSingleNode(String.Format("SCHEMA/FOLDER/SUBFOLDERS/FOLDER[FOLDERNAME='{0}']/SUBFOLDERS", folderName));
                if (root == null)
                    return;

                parentNode = AddXMLElement(moduleSchema, root, "FOLDER", string.Empty);
                AddXMLElement(moduleSchema, parentNode, "FOLDERNAME", "Custom Properties");
                AddXMLElement(moduleSchema, parentNode, "SUBFOLDERS", "");
                AddXMLElement(moduleSchema, parentNode, "FOLDERFIELDS", "");
            }

            // Reselects the FOLDERFIELDS node, which covers both an existing folder and one just
            // created.
            XmlNode appendParentNode = moduleSchema.SelectSingleNode(String.Format("SCHEMA/FOLDER/SUBFOLDERS/FOLDER[FOLDERNAME='{0}']/SUBFOLDERS/FOLDER[FOLDERNAME='Custom Properties']/FOLDERFIELDS", folderName));
            if (appendParentNode == null || sourceNode == null)
                return;

            foreach (XmlNode node in sourceNode.ChildNodes)
            {
                var name = node.SelectSingleNode("NAME").InnerText;
                if (moduleSchema.SelectSingleNode(String.Format("/SCHEMA/FOLDER/SUBFOLDERS/FOLDER[FOLDERNAME='{0}']/SUBFOLDERS/FOLDER[FOLDERNAME='Custom Properties']/FOLDERFIELDS/FOLDERFIELD[NAME='{1}']", folderName, name)) == null)
                {
                    appendParentNode.AppendChild(moduleSchema.ImportNode(node, true));
                }
            }
        }

        /// <summary>
        /// Creates an element in no namespace and appends it; empty text leaves the element without
        /// a text node.
        /// </summary>
        private XmlNode AddXMLElement(XmlDocument doc, XmlNode parent, string name, string text)
        {
            XmlNode node = doc.CreateNode(XmlNodeType.Element, name, string.Empty);
            if (!string.IsNullOrEmpty(text))
            {
                node.InnerText = text;
            }

            parent.AppendChild(node);
            return node;
        }

        /// <summary>
        /// Reports whether fieldname, compared case-insensitively, is listed under the table's
        /// Custom Properties folder in the given schema; any missing node gives false.
        /// </summary>
        private static bool IsCustomProperty(XmlNode doc, string tableName, string fieldname)
        {
            if (doc == null)
                return false;

            string folderName = GetFolderName(tableName);
            XmlNode node = doc.SelectSingleNode(String.Format("SCHEMA/FOLDER/SUBFOLDERS/FOLDER[FOLDERNAME='{0}']/SUBFOLDERS/FOLDER[FOLDERNAME='Custom Properties']/FOLDERFIELDS", folderName));
            if (node == null)
                return false;

            XmlNodeList nodes = node.SelectNodes("FOLDERFIELD");
            if (nodes == null)
                return false;

            foreach (XmlNode folderfieldNode in nodes)
            {
                string name = folderfieldNode.SelectSingleNode("NAME").InnerText;
                if (name.Equals(fieldname, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Maps a table name, in any case, to the caption of its schema folder; any other name
        /// gives an empty string.
        /// </summary>
        private static string GetFolderName(string tableName)
        {
            switch (tableName.ToUpper())
            {
                case "NODES":
                    return "Network Nodes";
                case "INTERFACES":
                    return "Interfaces";
                case "VOLUMES":
                    return "Volumes";
            }

            return string.Empty;
        }
        
        /// <summary>
        /// Characters counted as part of a table name when BuildQuery checks the boundaries of a
        /// match: ASCII letters, digits and _ @ # $ -. Dots, brackets, spaces and parentheses act
        /// as boundaries.
        /// </summary>
        private static char[] tableNameAllowedChars = Enumerable.Range('a', 26).Select(i => (char)i)
                                                    .Concat(Enumerable.Range('A', 26).Select(i => (char)i))
                                                    .Concat(Enumerable.Range('0', 10).Select(i => (char)i))
                                                    .Concat(new char[] {'_', '@', '#', '$', '-'}).ToArray();

        // Tries to fix mismatched fields/parsers. Causes for making these mismatches are unknown.
        private static void TryToFixFieldParserMismatch(List<OrionReportField> fields)
        {
            // Day_of_Week fields always get the DOW parser, and Time_of_Day fields with any parser
            // other than Time get None. Errors are logged and swallowed, so Load continues with
            // whatever changes were made.
            try
            {
                foreach (var field in fields)
                {
                    if (field.Name.Equals("Day_of_Week", StringComparison.InvariantCultureIgnoreCase))
                    {
                        field.Parser = OrionReportFieldParser.DOW;
                    }

                    if (field.Name.Equals("Time_of_Day", StringComparison.InvariantCultureIgnoreCase) &&
                        field.Parser != OrionReportFieldParser.Time)
                    {
                        field.Parser = OrionReportFieldParser.None;
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Error while trying to fix Field<->Parser mismatch:  {0}", ex);
            }
        }

        /// <summary>
        /// Holds the five generated clause strings. As a value type, each copy read from the cache
        /// can be rewritten in BuildQuery without changing the cached entry.
        /// </summary>
        private struct C1DataContent
        {
            public string ClauseSelect { get; set; }
            public string ClauseWhere { get; set; }
            public string ClauseFrom { get; set; }
            public string ClauseGroupBy { get; set; }
            public string ClauseOrderBy { get; set; }
        }
    }
}
