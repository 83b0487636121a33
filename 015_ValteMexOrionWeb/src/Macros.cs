/*
 * Expands ${...} macros in display text into formatted values for web pages. ParseCommonMacros
 * runs first on every path and replaces clock, calendar and assembly-version tokens. ParseMacros
 * then resolves the remaining tokens against a NetObject built from an id, falling back to its
 * ancestors. ParseDataMacros and TranslateLabelMacros resolve them against a property dictionary
 * instead. Each resolved value passes through DataMacro, a switch on the uppercased property name
 * that parses the raw text and renders units, dates, status text, threshold colours read through
 * SettingsDAL, and image tags; the static constructor prepares StatusInfo for GetStatusText, and
 * the trailing helpers are standalone number formatters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using System.Reflection;
using System.Text.RegularExpressions;

using ValteMex.Logging;
using ValteMex.Shared;
using ValteMex.Orion.Core.Strings;
using ValteMex.Orion.Web.DAL;
using ValteMex.Orion.Web.DisplayTypes;
using ValteMex.Orion.Web.Enums;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Web
{
	/// <summary>
	/// Holds no per-instance state. Every public method is static except the two DataMacro
	/// convenience overloads, which need an instance only so they can be called and simply forward
	/// to the static DataMacro.
	/// </summary>
	public class Macros
	{
		/// <summary>
		/// Sentinel response-time values checked in the RESPONSETIME branch of DataMacro.
		/// STAT_UNKNOWN selects the CFGDATA_VT0_20 text. STAT_NORESPONSE is positive, yet it is
		/// excluded from normal formatting and selects the CFGDATA_VT0_19 text instead.
		/// </summary>
		private const int STAT_UNKNOWN   = -126000;
        private const int STAT_NORESPONSE = 126001;

		static private FileVersionInfo _fvi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
		private static readonly Log myLog = new Log();
		/// <summary>
		/// Runs before the first use of any static member. It initialises StatusInfo with this
		/// class's logger before GetStatusText, and therefore the STATUS branch of DataMacro, asks
		/// StatusInfo for a description.
		/// </summary>
		static Macros()
		{
			StatusInfo.Init(new StatusInfoProvider(), myLog);
		}

		/// <summary>
		/// Captures the text between ${ and the first } that follows, e.g. "Load ${CPULoad}" yields
		/// group 1 "CPULoad". An empty pair ${} does not match because at least one character is
		/// required, and nested braces are not supported.
		/// </summary>
		private static Regex macroMatcher = new Regex(@"\${([^}]+)}", RegexOptions.Compiled);

		/// <summary>
		/// Parses the label macros.
		/// 
		/// This function translates macros into data values of the object described by the properties.
		/// The values are rendered without HTML markup.
		/// </summary>
		/// <param name="input">The text with macros.</param>
		/// <param name="objectProperties">The object properties.</param>
		public static string TranslateLabelMacros(string input, Dictionary<string, object> objectProperties)
		{
			// Any failure inside, including building the NetObject or formatting a value, is
			// turned into a returned string rather than thrown, so callers always receive text.
			// AccountLimitationException returns the LIBCODE_Macros_ObjectIsNotPermitted text, and
			// any other exception is logged and returns a fixed message.
			try
			{
				//object properties may contain objectId instead OrionIdPrefix + OrionIdColumn
				//          if we have OrionIdPrefix, OrionIdColumn, and object's id in dictionary, use it to create NetObject,
				//          otherwise - use it as it was initially written, since we cannot make things out of likely empty NetObject at all
				object oorionIdPrefix, oorionColumn, oNetObjID;
				// All three lookups must succeed. The value stored under OrionIdColumn names a
				// second key, and the value under that second key is the object id. If
				// OrionIdColumn is present but holds null, ToString throws and the outer catch
				// returns the error text.
				if (objectProperties.TryGetValue("OrionIdPrefix", out oorionIdPrefix) &&
				        objectProperties.TryGetValue("OrionIdColumn", out oorionColumn) &&
				        objectProperties.TryGetValue(oorionColumn.ToString(), out oNetObjID))
				{
					// Prefix and id are concatenated as they are, e.g. prefix "X" and id 7 give
					// "X7". NetObjectFactory turns that id into a loaded object, and the object's
					// properties replace the caller's dictionary for every later lookup.
					string netObjID = string.Format("{0}{1}", oorionIdPrefix, oNetObjID);

					myLog.Debug("creating netobject " + netObjID);
					NetObject netObject = NetObjectFactory.Create(netObjID);
					myLog.Debug("created " + netObjID);
					// Dumping every property is guarded by the level check, so the enumeration and
					// string formatting cost nothing unless verbose logging is enabled.
					if (myLog.IsVerboseEnabled)
					{
						foreach (KeyValuePair<string, object> kvp in netObject.ObjectProperties)
						{
							myLog.VerboseFormat("property {0} value {1}", kvp.Key, kvp.Value);
						}
					}

					// Values are cooked but rendered with html set to false. This suppresses
					// threshold colouring and bold markers in the branches that test html.
					// Branches that build img tags do not test html and still emit markup.
					return ParseDataMacros(input, netObject.ObjectProperties, true, false);
				}
				else
				{
					myLog.Debug("Failed to translate macros. OrionIdPrefix, OrionIdColumn, or object id could not be read.");
					// Falls back to the caller's own dictionary, so label macros still resolve
					// against whatever properties were passed in, even when no object can be
					// built.
					return ParseDataMacros(input, objectProperties, true, false);
				}
			}
			catch (AccountLimitationException)
			{
				return Resources.LIBCODE_Macros_ObjectIsNotPermitted;
			}
			catch (Exception ex)
			{
                myLog.Error("Failed to translate macros.", ex);
				return "An unexpected error occured when translating variables.";
			}
		}

		/// <summary>
		/// Walks up the Parent chain recursively and returns the value from the nearest ancestor
		/// that has the key. For example, a child asking for a key that only its grandparent holds
		/// gets the grandparent's value. It returns false at the root without touching result, and
		/// the starting object itself is not checked here.
		/// </summary>
		private static bool FindPropertyValueInParent(NetObject netObject, string paramName, ref object result)
		{
			NetObject parent = netObject.Parent;
			if (parent != null)
			{
				if (parent.ObjectProperties.ContainsKey(paramName))
				{
					result = parent[paramName];
					return true;
				}
				return FindPropertyValueInParent(parent, paramName, ref result);
			}
			return false;
		}

		/// <summary>
		/// Parses the macros by id (Custom properties, Netpath and common).
		/// </summary>
		/// <param name="macro">The macro.</param>
		/// <param name="netObjectId">The net object id.</param>
		public static string ParseMacros(string macro, string netObjectId)
		{
			// Null or empty input yields an empty string rather than null.
			if (string.IsNullOrEmpty(macro))
			{
				return string.Empty;
			}

			NetObject netObject = null;
			// An empty id skips object creation and leaves netObject null. The null check below
			// then sends such input to the common-macro path.
			if (!string.IsNullOrEmpty(netObjectId))
			{
				try
				{
					// Any exception from the factory means no object can supply values. Only date,
					// time and version macros are expanded, and other tokens stay as literal
					// ${name} text.
					netObject = NetObjectFactory.Create(netObjectId);
				}
                catch (Exception) //NodeNotFoundException, IncompleteDataException or any possible
				{
					//netobject not found, use common custom property and macros
					return ParseCommonMacros(macro);
				}
			}

			if (null == netObject )
			{
				//can not create object, use common custom property and macros
				return ParseCommonMacros(macro);
			}

			// initial parse of macro (only thing we haven't generically resolved are custom properties/expressions)
			string str = ParseCommonMacros(macro);

			// Scans the text left to right. Text before each ${ is copied to the output, the token
			// name is cut out, and str keeps only the unread remainder, so each pass of the loop
			// consumes exactly one token.
			StringBuilder result = new StringBuilder();
			while (str.Contains("${"))
			{
				result.Append(str.Substring(0, str.IndexOf("${")));
				str = str.Substring(str.IndexOf("${") + 2);
				
				// expType is the index of the closing brace within the remainder. A value of 0
				// means an empty ${}, and -1 means there is no closing brace; both end the scan in
				// the else branch below.
				int expType = str.IndexOf("}");
				if (expType > 0)
				{
					string paramName = str.Substring(0, expType);
					str = str.Substring(expType + 1);
					// Name and NodeName are aliases for the Caption property, so ${NodeName}
					// renders the object's Caption.
					if((paramName == "Name") || (paramName == "NodeName"))
						paramName = "Caption";
                    
                    // Matches the word AS with whitespace on both sides, in any case, which marks
                    // a unit conversion such as ${TotalMemory as MB}. A name like CLASS does not
                    // match, because whitespace is required on both sides.
                    Regex rx = new Regex(@"\s+AS\s+", RegexOptions.IgnoreCase);
                    object value = null;
					
                    if (!rx.IsMatch(paramName))
					{
						//Check the property and uses it.
						if (netObject.ObjectProperties.ContainsKey(paramName))
						{					
							// Own properties take precedence over inherited ones and are cooked
							// with html enabled, so thresholds and colour markup apply. A property
							// that is absent from the object and from every ancestor is dropped
							// from the output entirely rather than left as a token.
							result.Append(DataMacro(paramName, netObject[paramName].ToString(), true,true));
						}
						else
						{
							//check for property in the parent.
							if (FindPropertyValueInParent(netObject, paramName, ref value))
							{
								// A value found on a parent goes through the same DataMacro
								// formatting, keyed on the requested name.
								result.Append(DataMacro(paramName, value.ToString(), true,true));							
							}
						}
					}
					else // conversion units must be specified
					{                                                
					    // Splitting on the AS separator gives the name first and the unit second,
					    // e.g. "TotalMemory AS B" becomes "TotalMemory" and "B". Any further AS
					    // parts are ignored.
					    string[] fields = rx.Split(paramName);

                        string unit = fields[1].Trim();
                        paramName = fields[0].Trim();							
							
						//Check the property and uses it.
						if (netObject.ObjectProperties.ContainsKey(paramName))
						{							
							result.Append(Convert_To_MB(Convert.ToDouble(netObject[paramName]),unit, false));							
						}
						else
						{
							//check for property in the parent.
							if (FindPropertyValueInParent(netObject, paramName, ref value))
							{								
								// Parent values are scaled with powers of 1024 instead (precise
								// true). The same number therefore renders differently depending
								// on where it was found: 2500000 gives 2.3842 here.
								result.Append(Convert_To_MB(Convert.ToDouble(value),unit,true));														
							}
						}
					}

				}
                else
                {
                    // An unterminated token or an empty ${} is restored as ${. The return below
                    // then appends the rest of the text unchanged, so "a ${b" comes back as "a
                    // ${b".
                    result.Append("${");
                    break;
                }
            }

			return result.ToString() + str;
		}

		/// <summary>
		/// Parses the macros with out a custom property object and rendering
		/// any results as html.
		/// </summary>
		/// <param name="macro">The macro.</param>
		public static string ParseCommonMacros(string macro)
		{
            // Passing an empty field keeps every unrecognised token as ${name}, which lets later
            // passes resolve property macros.
            return ParseCommonMacros(macro, string.Empty);
		}

        /// <summary>
        /// Parses the macros with out a custom property object and rendering
        /// any results as html and does not return the macro if macro 
        /// can not be found
        /// </summary>
        /// <param name="macro">The macro.</param>
        public static string ParseCommonMacros(string macro, string field)
        {
            // Uses the same scan as ParseMacros: copy up to ${, cut out the name, then switch on
            // its upper-invariant form so ${today} and ${TODAY} match. field controls unknown
            // names. When field is empty, every unknown name is kept. Otherwise only the name
            // exactly equal to field (case-sensitive) survives, so field "Caption" turns
            // "${Caption}-${Foo}" into "${Caption}-".
            string text = string.Empty;
            StringBuilder output = new StringBuilder();

            text = macro;

            while (text.Contains("${"))
            {
                output.Append(text.Substring(0, text.IndexOf("${")));
                text = text.Substring(text.IndexOf("${") + 2);

                int expType = text.IndexOf("}");
                if (expType > 0)
                {
                    string subValue = text.Substring(0, expType);
                    text = text.Substring(expType + 1);

                    // don't allow changing of culture
                    switch (subValue.ToUpperInvariant())
                    {
                        // Date/Time Macros
                        case "CURRENT":
                        // CURRENT falls through to the LAST15MINUTES branch. Both render the
                        // moment fifteen minutes ago in the full date and time pattern of the UI
                        // culture.
                        case "LAST15MINUTES":
                            output.Append(DateTime.Now.AddMinutes(-15).ToString(CultureInfo.CurrentUICulture));
                            break;

                        case "PASTHOUR":
                        case "PAST HOUR":
                        case "LASTHOUR":
                        case "LAST HOUR":
                            output.Append(DateTime.Now.AddHours(-1).ToString(CultureInfo.CurrentUICulture));
                            break;

                        case "PAST2HOURS":
                        case "LAST2HOURS":
                        case "PAST 2 HOURS":
                        case "LAST 2 HOURS":
                            output.Append(DateTime.Now.AddHours(-2).ToString(CultureInfo.CurrentUICulture));
                            break;

                        case "PAST24HOURS":
                        case "LAST24HOURS":
                        case "PAST 24 HOURS":
                        case "LAST 24 HOURS":
                            output.Append(DateTime.Now.AddHours(-24).ToString(CultureInfo.CurrentUICulture));
                            break;

                        case "TODAY":
                            // The slash in the custom format is replaced by the culture's date
                            // separator, so the output follows CurrentUICulture. Month always
                            // comes before day, whatever the culture's usual order.
                            output.Append(DateTime.Today.ToString("MM/dd/yyyy", CultureInfo.CurrentUICulture));
                            break;

                        case "YESTERDAY":
                            output.Append(DateTime.Today.AddDays(-1).ToString("MM/dd/yyyy", CultureInfo.CurrentUICulture));
                            break;

                        case "LAST7DAYS":
                        case "PAST7DAYS":
                        case "PAST 7 DAYS":
                        case "LAST 7 DAYS":
                            // LAST7DAYS and its aliases give the date seven days before today, in
                            // the same month-first pattern as TODAY.
                            output.Append(DateTime.Today.AddDays(-7).ToString("MM/dd/yyyy", CultureInfo.CurrentUICulture));
                            break;

                        case "PASTHOUR-D":
                        case "PAST HOUR-D":
                        case "LASTHOUR-D":
                        case "LAST HOUR-D":
                            // The -D variants emit a numeric day count rather than text. The
                            // moment is converted to an OLE Automation date and shifted by
                            // ReformatDateTime, and the fractional part encodes the time of day.
                            output.Append(ReformatDateTime(DateTime.Now.AddHours(-1).ToOADate()));
                            break;

                        case "PAST2HOURS-D":
                        case "LAST2HOURS-D":
                        case "PAST 2 HOURS-D":
                        case "LAST 2 HOURS-D":
                            output.Append(ReformatDateTime(DateTime.Now.AddHours(-2).ToOADate()));
                            break;

                        case "PAST24HOURS-D":
                        case "LAST24HOURS-D":
                        case "PAST 24 HOURS-D":
                        case "LAST 24 HOURS-D":
                            output.Append(ReformatDateTime(DateTime.Now.AddHours(-24).ToOADate()));
                            break;

                        case "TODAY-D":
                            // TODAY-D uses Now rather than Today. Unlike ${TODAY}, it therefore
                            // keeps the current time of day as a fraction.
                            output.Append(ReformatDateTime(DateTime.Now.ToOADate()));
                            break;

                        case "YESTERDAY-D":
                            output.Append(ReformatDateTime(DateTime.Now.AddDays(-1).ToOADate()));
                            break;

                        case "LAST7DAYS-D":
                        case "PAST7DAYS-D":
                        case "PAST 7 DAYS-D":
                        case "LAST 7 DAYS-D":
                            output.Append(ReformatDateTime(DateTime.Now.AddDays(-7).ToOADate()));
                            break;

                        case "DATETIME":
                        case "DATE TIME":
                        case "DATE/TIME":
                            output.Append(DateTime.Now.ToString(CultureInfo.CurrentUICulture));
                            break;

                        case "DATE":
                            // ToShortDateString and the other calls made without a provider follow
                            // the thread's CurrentCulture. The branches that pass CurrentUICulture
                            // follow the UI culture, and the two cultures can differ.
                            output.Append(DateTime.Now.ToShortDateString());
                            break;

                        case "LONGDATE":
                        case "LONG DATE":
                            output.Append(DateTime.Now.ToLongDateString());
                            break;

                        case "MEDIUMDATE":
                        case "MEDIUM DATE":
                            output.Append(DateTime.Now.ToString("dd-MMM-yyyy", CultureInfo.CurrentUICulture));
                            break;

                        case "SHORTDATE":
                        case "SHORT DATE":
                            output.Append(DateTime.Now.ToShortDateString());
                            break;

                        case "TIME":
                        case "SHORTTIME":
                        case "SHORT TIME":
                            output.Append(DateTime.Now.ToShortTimeString());
                            break;

                        case "LONGTIME":
                        case "LONG TIME":
                        case "MEDIUMTIME":
                        case "MEDIUM TIME":
                            output.Append(DateTime.Now.ToLongTimeString());
                            break;

                        case "DOW":
                        case "DAY OF WEEK":
                        case "DAYOFWEEK":
                            output.Append(DateTime.Now.ToString("dddd", CultureInfo.CurrentUICulture));
                            break;

                        case "D":
                        case "DAY":
                            // The % prefix makes a lone d a custom specifier, meaning the day
                            // without a leading zero (e.g. 7), instead of the standard short-date
                            // pattern.
                            output.Append(DateTime.Now.ToString("%d"));
                            break;

                        case "DD":
                            output.Append(DateTime.Now.ToString("dd"));
                            break;
                        
                        case "ABREVIATEDDOW":
                        case "ABREVIATED DAY OF WEEK":
                        case "ABREVIATEDDAYOFWEEK":
                            output.Append(DateTime.Now.ToString("ddd", CultureInfo.CurrentUICulture));
                            break;

                        case "LOCALDOW":
                        case "LOCAL DAY OF WEEK":
                        case "LOCALDAYOFWEEK":
                            output.Append(DateTime.Now.ToString("dddd", CultureInfo.CurrentUICulture));
                            break;

                        case "MONTH":
                        case "M":
                            // %M is the month number without a leading zero, so MONTH and M give
                            // e.g. 3, while MM gives 03.
                            output.Append(DateTime.Now.ToString("%M"));
                            break;

                        case "MM":
                            output.Append(DateTime.Now.ToString("MM"));
                            break;
                        
                        case "MMM":
                        case "ABBREVIATEDMONTH":
                        case "ABBREVIATED MONTH":
                            output.Append(DateTime.Now.ToString("MMM", CultureInfo.CurrentUICulture));
                            break;

                        case "MMMM":
                        case "MONTHNAME":
                        case "MONTH NAME":
                        case "LOCALMONTHNAME":
                        case "LOCAL MONTH NAME":
                            output.Append(DateTime.Now.ToString("MMMM", CultureInfo.CurrentUICulture));
                            break;

                        case "DAYOFYEAR":
                        case "DAY OF YEAR":
                            // Day of the year as a plain number from 1 to 366.
                            output.Append(DateTime.Now.DayOfYear.ToString());
                            break;

                        case "YEAR2":
                        case "YEAR 2":
                            output.Append(DateTime.Now.ToString("yy"));
                            break;

                        case "YEAR4":
                        case "YEAR 4":
                        case "YEAR":
                            // YEAR, YEAR4 and YEAR 4 give four digits, while YEAR2 and YEAR 2 give
                            // only the last two.
                            output.Append(DateTime.Now.ToString("yyyy"));
                            break;

                        case "H":
                        case "HOUR":
                            output.Append(DateTime.Now.ToString("%H"));
                            break;

                        case "HH":
                            output.Append(DateTime.Now.ToString("HH"));
                            break;

                        case "N":
                            // N means minutes rather than month, because M is already taken. %m
                            // gives e.g. 5, and NN or MINUTE gives 05.
                            output.Append(DateTime.Now.ToString("%m"));
                            break;

                        case "NN":
                        case "MINUTE":
                            output.Append(DateTime.Now.ToString("mm"));
                            break;

                        case "S":
                            output.Append(DateTime.Now.ToString("%s"));
                            break;

                        case "SS":
                        case "SECOND":
                            output.Append(DateTime.Now.ToString("ss"));
                            break;

                        case "AMPM":
                        case "AM/PM":
                            // Renders the full date and time in the en-US pattern, which includes
                            // an AM or PM designator. A new culture object is created each time
                            // this branch runs.
                            output.Append(DateTime.Now.ToString(CultureInfo.CreateSpecificCulture("en-US")));
                            break;

                            // Misc Macros
                        case "VERSION":
                            // Produces "Version " followed by the product major, minor and build
                            // parts separated by dots. The revision part is not shown.
                            output.Append("Version ");
                            output.Append(_fvi.ProductMajorPart.ToString());
                            output.Append(".");
                            output.Append(_fvi.ProductMinorPart.ToString());
                            output.Append(".");
                            output.Append(_fvi.ProductBuildPart.ToString());
                            break;

                        case "COPYRIGHT":
                            output.Append(_fvi.LegalCopyright);
                            break;

                        case "RELEASE":
                            output.Append(_fvi.LegalTrademarks);
                            break;

                        case "APPLICATION":
                            output.Append(_fvi.FileDescription);
                            break;

                        case "CR":
                        case "CRLF":
                            // CR and CRLF both insert Environment.NewLine, the platform's line
                            // break.
                            output.Append(Environment.NewLine);
                            break;
                        // Unknown
                        default:
                            // Handles unknown names. With no field, every unknown name is written
                            // back verbatim. With a field, only the exact match is kept and any
                            // other unknown name is replaced by nothing.
                            if (string.IsNullOrEmpty(field))
                            {
                                output.Append("${");
                                output.Append(subValue);
                                output.Append("}");        
                            }
                            else
                            {
                                if (field.Equals(subValue))
                                {
                                    output.Append("${");
                                    output.Append(subValue);
                                    output.Append("}");
                                }
                                else
                                {
                                    output.Append(string.Empty);    
                                }
                            }
                            
                            break;
                    }
                }
                else
                {
                    // A missing closing brace, or an empty ${}, ends the scan. The ${ is restored,
                    // and the untouched remainder is appended on return.
                    output.Append("${");
                    break;
                }
            }

            return output.ToString() + text;
        }

		/// <summary>
		/// Parse datacontext macros.
		/// </summary>
		public static string ParseDataMacros(string input, Dictionary<string,object> context, bool cooked, bool html)
		{
			// Common macros are expanded first with an empty field. Clock and version tokens are
			// replaced, and every unknown token survives for the regex pass below.
			input = ParseCommonMacros(input);
			return macroMatcher.Replace(input, delegate(Match match)
			{
				// Keys are matched by a linear scan that ignores case, so ${cpuload} finds a
				// CPULoad entry. If two keys differ only in case, the first one enumerated wins.
				// The token text as written is passed to DataMacro, which uppercases it anyway.
				string key = match.Groups[1].Value;
				foreach ( var contextKey in context.Keys )
				{
                    if (string.Equals(contextKey, key, StringComparison.InvariantCultureIgnoreCase))
						return DataMacro(key, context[contextKey].ToString(), cooked, html);
				}
				return match.Value; // otherwise, leave as is.
			});
		}

		/// <summary>
		/// Instance convenience overload with html rendering switched on. It only forwards to the
		/// static version.
		/// </summary>
		public string DataMacro(string Property, string Value, bool Cooked)
		{
			return DataMacro(Property, Value, Cooked, true);
		}

		public string DataMacro(string Property, string Value)
		{
			return DataMacro(Property, Value, true, true);
		}

		/// <summary>
		/// Turns one raw value into display text chosen by the property name. The name is compared
		/// after ToUpperInvariant, so only the spacing spelled out in the case labels matters.
		/// Numbers are parsed with either the UI culture or the current culture, depending on the
		/// branch. When parsing fails, most branches leave the result empty rather than echoing the
		/// input. html adds colour markup around thresholds read through SettingsDAL, and unlisted
		/// names fall through to the default branch.
		/// </summary>
		public static string DataMacro(string property, string value, bool cooked, bool html)
		{
			string result = string.Empty;
			double dblValue = 0;
			int intValue = 0;
			DateTime dateTimeValue = new DateTime();
			TimeSpan tsValue = new TimeSpan();


			// Raw mode bypasses every branch, including the image and status branches, and returns
			// the input unchanged.
			if (!cooked)
				return value;

			switch (property.ToUpperInvariant())
			{
				case "LASTSYNC":
				case "LAST DATABASE SYNC":
				case "UNMANAGEUNTIL":
					if (DateTime.TryParse(value, out dateTimeValue))
					{
						// "g" is the UI culture's short date plus short time, so seconds are
						// dropped.
						result = dateTimeValue.ToString("g", CultureInfo.CurrentUICulture);
					}
					break;

				case "VENDORICON":
                case "VENDOR ICON":
                case "SMALLVENDORICON":
				case "SMALL VENDOR ICON":
					// Needs a live HttpContext to map the virtual vendor-image folder to a disk
					// path. If no file matches the trimmed name, the value is replaced by
					// Unknown.gif, so the img tag points at that image instead.
					if(!File.Exists(HttpContext.Current.Server.MapPath(string.Format("{0}{1}", "/NetPerfMon/images/Vendors/", value.Trim()))))
						value = "Unknown.gif";

					result = string.Format("<img src=\"{0}{1}\" />", "/NetPerfMon/images/Vendors/", HttpUtility.HtmlAttributeEncode(value));
   				    break;
				    
				case "LASTBOOT":
				case "LAST BOOT TIME":
					if (DateTime.TryParse(value, out dateTimeValue))
					{
						result = dateTimeValue.ToString("g", CultureInfo.CurrentUICulture);
					}
					break;

				case "UPTIME":
				case "UP TIME":
				case "TIMESPAN":
					// Yields the whole seconds elapsed since the parsed time, truncated toward
					// zero. For example, a time 90.7 seconds ago gives "90", and a future time
					// gives a negative count.
					if (DateTime.TryParse(value, out dateTimeValue))
					{
						var dtNow = DateTime.Now;
						tsValue = dtNow.Subtract(dateTimeValue);

						int intSeconds = (int)tsValue.TotalSeconds;
						result = intSeconds.ToString();
					}
					break;

				case "MINUTESPAN":
					if (DateTime.TryParse(value, out dateTimeValue))
					{
						var dtNow = DateTime.Now;
						tsValue = dtNow.Subtract(dateTimeValue);

						// MINUTESPAN and HOURSPAN use the same subtraction, truncated to whole
						// minutes or whole hours. For example, 150 seconds gives "2" minutes.
						int intMinutes = (int)tsValue.TotalMinutes;
						result = intMinutes.ToString();
					}
					break;

				case "HOURSPAN":
					if (DateTime.TryParse(value, out dateTimeValue))
					{
						var dtNow = DateTime.Now;
						tsValue = dtNow.Subtract(dateTimeValue);

						int intHours = (int)tsValue.TotalHours;
						result = intHours.ToString();
					}
					break;

				case "GROUPSTATUS":
				case "NODE STATUS":
					// The value is an image file name under the images folder. Attribute encoding
					// keeps any quotes in the value from ending the src attribute early.
					result = "<img border=0 src=\"/NetPerfMon/images/" + HttpUtility.HtmlAttributeEncode(value) + "\">";
					break;

				case "SMALLGROUPSTATUS":
					result = "<img border=0 src=\"/NetPerfMon/images/small-" + HttpUtility.HtmlAttributeEncode(value) + "\">";
					break;

				case "STATUSDESCRIPTION":
				case "STATUS DESCRIPTION":
					// Text before the first comma is the headline and the rest is the detail, so
					// "Link is Down,No reply" gives a red bold headline, a <br> and then the
					// detail. Both parts are HTML-encoded and joined with <br> even when html is
					// false. Without a comma, only text containing "is Down" gets markup, and
					// other values pass through raw.
					if (value.Contains(","))
					{
						string name = value.Substring(0, value.IndexOf(","));
						string description = value.Substring(value.IndexOf(",") + 1);

						if (name.Contains("is Down") && html)
						{
							result = "<font color=\"red\"><b>" + HttpUtility.HtmlEncode(name) + "</b></font><br>" + HttpUtility.HtmlEncode(description);
						}
						else
						{
							result = HttpUtility.HtmlEncode(name) + "<br>" + HttpUtility.HtmlEncode(description);
						}
					}
                    else if (value.Contains("is Down"))
                    {
                        if (html)
                        {
                            result = "<font color=\"red\"><b>" + HttpUtility.HtmlEncode(value) + "</b></font>";
                        }
                        else
                        {
                            result = value;
                        }
                    }
					else
					{
						result = value;
					}
					break;

				case "AVAILABILITY":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						// Formats with at least one and at most four decimals, e.g. 99.5 gives
						// "99.5 %" and 100 gives "100.0 %".
						result = string.Format("{0:0.0###}", dblValue) + " %";
					}
					break;

				case "%":
					// Negative or unparsable values produce an empty result. Non-negative values
					// are narrowed to float and rendered by the Percentage display type.
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue >= 0)
					{
                        result = new Percentage((float) dblValue).ToString();
				    }
					break;

				case "STATUSLED":
				case "STATUSICON":
				case "ICON":
				case "STATUS LED":
                case "LARGE STATUS LED":
					result = "<img border=0 src=\"/NetPerfMon/images/" + HttpUtility.HtmlAttributeEncode(value) + "\">";
					break;

				case "SMALLSTATUSLED":
				case "SMALLSTATUSICON":
				case "SMALLICON":
				case "SMALL STATUS LED":
				case "SMALLLED":
					result = "<img border=0 src=\"/NetPerfMon/images/small-" + HttpUtility.HtmlAttributeEncode(value) + "\">";
					break;

				case "RESPONSETIME":
				case "AVGRESPONSETIME":
				case "MINRESPONSETIME":
				case "MAXRESPONSETIME":
				case "RESPONSE TIME":
				case "AVERAGE RESPONSE TIME":
				case "CURRENT RESPONSE TIME":
				case "MINIMUM RESPONSE TIME":
				case "MAXIMUM RESPONSE TIME":

					// Values are milliseconds. Non-negative values other than STAT_NORESPONSE are
					// formatted by ResponseTime; with html, they are wrapped in bold red above the
					// error setting or plain red above the warning setting. STAT_UNKNOWN and
					// STAT_NORESPONSE get resource texts, other negatives give an empty result,
					// and unparsable text gives CFGDATA_VT0_20.
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						if (dblValue >= 0 && dblValue != STAT_NORESPONSE)
						{
							result = new ResponseTime(TimeSpan.FromMilliseconds(dblValue)).ToString();
							if (html)
							{
								if (dblValue < 0)
								{
									result = "<font color='red'><b>" + Resources.CFGDATA_VT0_19 + "</b></font>";
								}
								else if (dblValue > SettingsDAL.GetSetting("NetPerfMon-ResponseTime-Error").SettingValue)
								{
									result = "<font color='red'><b>" + result + "</b></font>";
								}
								else if (dblValue > SettingsDAL.GetSetting("NetPerfMon-ResponseTime-Warning").SettingValue)
								{
									result = "<font color='red'>" + result + "</font>";
								}
							}
						}
						else if (dblValue == STAT_UNKNOWN)
						{
							result = Resources.CFGDATA_VT0_20;
						}
						else if (dblValue == STAT_NORESPONSE)
						{
							if (html)
							{
								result = "<font color='red'><b>" + Resources.CFGDATA_VT0_19 + "</b></font>";
							}
							else
							{
								result = Resources.CFGDATA_VT0_19;
							}
						}
					}
					else
						result = Resources.CFGDATA_VT0_20;
					break;

				case "RESPONSEERROR":
				case "RESPONSE ERROR":
					if (html)
						result = "<font color='red'><b>" + HttpUtility.HtmlEncode(value) + "</b></font>";
					else
						result = value;
					break;

				case "PERCENTLOSS":
				case "PACKETLOSS":
					// Only whole numbers parse here, so "2.5" gives an empty result, and negative
					// integers give CFGDATA_VT0_20. With html, loss strictly above the error
					// setting is bold red, and loss above the warning setting is plain red. With
					// warning 10 and error 25, a value of 30 is bold red and 10 is plain.
					if (int.TryParse(value, out intValue))
					{
						if (intValue >= 0)
						{
							if (html)
							{
								if (intValue > SettingsDAL.GetSetting("NetPerfMon-PercentLoss-Error").SettingValue)
                                {
                                    result = "<font color='red'><b>" + intValue.ToString() + " %</b></font>";
                                }
                                else if (intValue > SettingsDAL.GetSetting("NetPerfMon-PercentLoss-Warning").SettingValue)
								{
										result = "<font color='red'>" + intValue.ToString() + " %</font>";
								}
								else
								{
									result = intValue.ToString() + " %";
								}
							}
							else
							{
								result = intValue.ToString() + " %";
							}
						}
						else
						{
							result = Resources.CFGDATA_VT0_20;
						}
					}
					break;

				case "PERCENTLOSSBAR":
				case "PACKETLOSSBAR":
					if (int.TryParse(value, out intValue) && intValue >= 0)
					{
						if (intValue > SettingsDAL.GetSetting("NetPerfMon-PercentLoss-Error").SettingValue)
						{
							// The bar is an image whose pixel width equals the loss value. It is
							// coloured red, yellow or green using the same error and warning
							// settings, and the colour is chosen whether or not html is set.
							result = "<img src=\"/NetPerfMon/images/Bar.Red.gif\" height=10 border='0' width=" + intValue.ToString() + "/>";
						}
						else if (intValue > SettingsDAL.GetSetting("NetPerfMon-PercentLoss-Warning").SettingValue)
						{
							result = "<img src=\"/NetPerfMon/images/Bar.Yellow.gif\" height=10 border='0' width=" + intValue.ToString() + "/>";
						}
						else
						{
							result = "<img src=\"/NetPerfMon/images/Bar.Green.gif\" height=10 border='0' width=" + intValue.ToString() + "/>";
						}
					}
					break;

				case "REDISCOVERYINTERVAL":
				case "DISCOVERYINTERVAL":
					// The raw value is passed as the single argument of the TRAPSERVICECODE_SO_23
					// format resource, without parsing.
					result = string.Format(Resources.TRAPSERVICECODE_SO_23, value);
					break;

				case "NEXTREDISCOVERY":
				case "REDISCOVERY":
				case "LASTTIMERUNNING":
				case "LASTSTATUSCHANGE":
					if (DateTime.TryParse(value, out dateTimeValue))
					{
						// "G" is the UI culture's short date with long time, so seconds are kept,
						// unlike the "g" branches above.
						result = dateTimeValue.ToString("G", CultureInfo.CurrentUICulture);
					}
					break;

				case "POLLINTERVAL":
				case "POLLING INTERVAL":
					result = string.Format(Resources.TRAPSERVICECODE_SO_24, value);
					break;

				case "STATCOLLECTION":
				case "STATISTICS COLLECTION INTERVAL":
					result = string.Format(Resources.TRAPSERVICECODE_SO_23, value);
					break;

				case "NEXTPOLL":
				case "POLL":
				case "NEXT POLL":
					if (DateTime.TryParse(value, out dateTimeValue))
					{
						result = dateTimeValue.ToString("G", CultureInfo.CurrentUICulture);
					}
					break;

				case "CPULOAD":
				case "AVGLOAD":
				case "MINLOAD":
				case "MAXLOAD":
				case "CPU LOAD":
					// Negative values render as empty. With html, the number shows up to three
					// decimals and turns red or bold red beyond the warning or error setting.
					// Without html it uses the default double text, so 42.12345 gives "42.123 %"
					// with html and "42.12345 %" without.
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						if (html)
						{
							if (dblValue < 0)
							{
								result = string.Empty;
							}
							else if (dblValue > SettingsDAL.GetSetting("NetPerfMon-CPULoad-Error").SettingValue)
							{
								result = "<font color='red'><b>" + dblValue.ToString("0.###") + " %</b></font>";
							}
							else if (dblValue > SettingsDAL.GetSetting("NetPerfMon-CPULoad-Warning").SettingValue)
							{
								result = "<font color='red'>" + dblValue.ToString("0.###") + " %</font>";
							}
							else
							{
								result =dblValue.ToString("0.###") + " %";
							}
						}
						else
						{
							if (dblValue >= 0)
							{
								result = dblValue.ToString() + " %";
							}
						}
					}
					break;

				case "CPULOADBAR":
				case "CPU LOAD BAR":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue >= 0)
					{
						if (dblValue > SettingsDAL.GetSetting("NetPerfMon-CPULoad-Error").SettingValue)
						{
							result = "<img src=\"/NetPerfMon/images/Bar.Red.gif\" height=10 border='0' width=" + dblValue.ToString("0.###") + "/>";
						}
						else if (dblValue > SettingsDAL.GetSetting("NetPerfMon-CPULoad-Warning").SettingValue)
						{
							result = "<img src=\"/NetPerfMon/images/Bar.Yellow.gif\" height=10 border='0' width=" + dblValue.ToString("0.###") + "/>";
						}
						else
						{
							result = "<img src=\"/NetPerfMon/images/Bar.Green.gif\" height=10 border='0' width=" + dblValue.ToString("0.###") + "/>";
						}
					}
					break;

				case "TOTALMEMORY":
				case "TOTAL MEMORY":
				case "MEMORYUSED":
				case "AVGMEMORYUSED":
				case "MINMEMORYUSED":
				case "MAXMEMORYUSED":
				case "MEMORYAVAILABLE":
				case "MEMORY AVAILABLE":
				case "MEMORY USED":
					if (double.TryParse(value, out dblValue) && dblValue >= 0)
					{
                        // Byte counts are parsed with the current culture and shown by Bytes in
                        // its 1024-based short form. Negative values give an empty result.
                        var size = new Bytes(dblValue);
                        result = size.ToShort1024String();
					}
					break;

				case "PERCENTMEMORYUSED":
				case "AVGPERCENTMEMORYUSED":
				case "PERCENT MEMORY USED":
				case "PERCENTMEMORY":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						if (html)
						{
							if (dblValue < 0)
							{
								result = string.Empty;
							}
							else if (dblValue > SettingsDAL.GetSetting("NetPerfMon-PercentMemoryUsed-Error").SettingValue)
							{
								result = "<font color=Red><b>" + dblValue.ToString("0.###") + " %<b></font>";
							}
							else if (dblValue > SettingsDAL.GetSetting("NetPerfMon-PercentMemoryUsed-Warning").SettingValue)
							{
								result = "<font color=Red>" + dblValue.ToString("0.###") + " %</font>";
							}
							else
							{
								result = dblValue.ToString("0.###") + " %";
							}
						}
						else
						{
							if (dblValue >= 0)
							{
								result = dblValue.ToString("0.###") + " %";
							}
						}
					}
					break;

				case "PERCENTMEMORYAVAILABLE":
				case "PERCENT MEMORY AVAILABLE":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						if (html)
						{
							if (dblValue < 0)
							{
								result = string.Empty;
							}
							else if (dblValue < 100 - SettingsDAL.GetSetting("NetPerfMon-PercentMemoryUsed-Error").SettingValue)
							{
								result = "<font color=Red><b>" + value + " %<b></font>";
							}
							else if (dblValue < 100 - SettingsDAL.GetSetting("NetPerfMon-PercentMemoryUsed-Warning").SettingValue)
							{
								result = "<font color=Red>" + value + " %</font>";
							}
							else
							{
								result = value + " %";
							}
						}
						else
						{
							if (dblValue >= 0)
							{
								result = dblValue.ToString("0.###") + " %";
							}
						}
					}
					break;

				case "PERCENTMEMORYUSEDBAR":
				case "PERCENT MEMORY USED BAR":
					if (double.TryParse(value, out dblValue) && dblValue >= 0 && dblValue >= 0)
					{
						if (dblValue > SettingsDAL.GetSetting("NetPerfMon-PercentMemoryUsed-Error").SettingValue)
						{
							result = "<img src=\"/NetPerfMon/images/Bar.Red.gif\" height=10 width=" + dblValue.ToString("0.###") + " border=0/>";
						}
						else if (dblValue > SettingsDAL.GetSetting("NetPerfMon-PercentMemoryUsed-Warning").SettingValue)
						{
							result = "<img src=\"/NetPerfMon/images/Bar.Yellow.gif\" height=10 width=" + dblValue.ToString("0.###") + " border=0/>";
						}
						else
						{
							result = "<img src=\"/NetPerfMon/images/Bar.Green.gif\" height=10 width=" + dblValue.ToString("0.###") + " border=0/>";
						}
					}
					break;

				case "PERCENTMEMORYAVAILABLEBAR":
				case "PERCENT MEMORY AVAILABLE BAR":
					if (double.TryParse(value, out dblValue) && dblValue >= 0 && dblValue >= 0)
					{
						// Mirrors the used-memory bar. The width is the available percentage, and
						// the colour is red below 100 minus the error setting and yellow below 100
						// minus the warning setting.
						if (dblValue < 100 - SettingsDAL.GetSetting("NetPerfMon-PercentMemoryUsed-Error").SettingValue)
						{
							result = "<img src=\"/NetPerfMon/images/Bar.Red.gif\" height=10 width=" + dblValue.ToString("0.###") + " border=0/>";
						}
						else if (dblValue < 100 - SettingsDAL.GetSetting("NetPerfMon-PercentMemoryUsed-Warning").SettingValue)
						{
							result = "<img src=\"/NetPerfMon/images/Bar.Yellow.gif\" height=10 width=" + dblValue.ToString("0.###") + " border=0/>";
						}
						else
						{
							result = "<img src=\"/NetPerfMon/images/Bar.Green.gif\" height=10 width=" + dblValue.ToString("0.###") + " border=0/>";
						}
					}
					break;

				case "BUFFERNOMEMORY":
				case "BUFFERNOMEMTHISHOUR":
				case "AVGBUFFERNOMEM":
				case "MINBUFFERNOMEM":
				case "MAXBUFFERNOMEM":
					if (double.TryParse(value, out dblValue))
					{
						if (html)
						{
							if (dblValue < 0)
							{
								result = string.Empty;
							}
							else if (dblValue < SettingsDAL.GetSetting("NetPerfMon-BufferMisses-Warning").SettingValue)
							{
								result = value + " " + Resources.XMLDATA_IB0_11;
							}
							else if (dblValue < SettingsDAL.GetSetting("NetPerfMon-BufferMisses-Error").SettingValue)
							{
								result = "<font color=Red>" + string.Format("{0:0.###} {1}", dblValue, Resources.XMLDATA_IB0_11) + "</font>";
							}
							else
							{
								result = "<font color=Red><b>" + string.Format("{0:0.###} {1}", dblValue, Resources.XMLDATA_IB0_11) + "</b> </font>";
							}
						}
						else
						{
							if (dblValue >= 0)
							{
								result = string.Format("{0:0.###} {1}", dblValue, Resources.XMLDATA_IB0_11);
							}
						}
					}
					break;

				case "BUFFERNOMEMORYTODAY":
				case "BUFFERNOMEMTODAY":
				case "BUFFERSMALLMISSES":
				case "BUFFERSMMISSTHISHOUR":
				case "BUFFERSMMISS":
				case "BUFFERSMALLMISSESTODAY":
				case "BUFFERSMMISSTODAY":
				case "BUFFERMEDIUMMISSES":
				case "BUFFERMDMISSTHISHOUR":
				case "BUFFERMDMISS":
				case "BUFFERMEDIUMMISSESTODAY":
				case "BUFFERMDMISSTODAY":
				case "BUFFERLARGEMISSES":
				case "BUFFERLGMISSTHISHOUR":
				case "BUFFERLARGEMISSESTODAY":
				case "BUFFERLGMISSTODAY":
				case "BUFFERLGMISS":
				case "BUFFERBIGMISSES":
				case "BUFFERBGMISSTHISHOUR":
				case "BUFFERBIGMISSESTODAY":
				case "BUFFERBGMISSTODAY":
				case "BUFFERBGMISS":
				case "BUFFERHUGEMISSES":
				case "BUFFERHGMISSTHISHOUR":
				case "BUFFERHUGEMISSESTODAY":
				case "BUFFERHGMISSTODAY":
				case "BUFFERHGMISS":
					if (double.TryParse(value, out dblValue))
					{
						if (html)
						{
							if (dblValue < 0)
							{
								result = string.Empty;
							}
							else if (dblValue < SettingsDAL.GetSetting("NetPerfMon-BufferMisses-Warning").SettingValue)
							{
								result = string.Format("{0:0.###} {1}", dblValue, Resources.XMLDATA_IB0_11);
							}
							else if (dblValue < SettingsDAL.GetSetting("NetPerfMon-BufferMisses-Error").SettingValue)
							{
								result = string.Format("<font color=Red>{0:0.###} {1}</font>", dblValue, Resources.XMLDATA_IB0_11);
							}
							else
							{
								result = string.Format("<font color=Red><b>{0:0.###} {1}</b> </font>", dblValue, Resources.XMLDATA_IB0_11);
							}
						}
						else
						{
							if (dblValue >= 0)
							{
								result = string.Format("{0:0.###} {1}", dblValue, Resources.XMLDATA_IB0_11);
							}
						}
					}
					break;

				case "ALLOW64BITCOUNTERS":
				case "DYNAMICIP":
				case "LOGEVENTS":
				case "UNMANAGED":
				case "SNMPV2ONLY":

					// Comparison is made on the uppercased value, so true, Yes, y and 1 all select
					// WEBJS_AK0_28. Every other value, including an empty one, selects
					// WEBJS_AK0_27.
					switch (value.ToUpper())
					{
						case "TRUE":
						case "YES":
						case "Y":
						case "1":
							result = Resources.WEBJS_AK0_28;
							break;
						default:
							result = Resources.WEBJS_AK0_27;
							break;
					}
					break;

				case "CMTS":
				case "CMTSIMPORTPENDING":
					// Only an exact uppercase Y counts here. Values such as y or True select
					// WEBJS_AK0_27.
					if (value == "Y")
					{
						if(html)
							result = string.Format("<b>{0}</b>", Resources.WEBJS_AK0_28);
						else
						    result = Resources.WEBJS_AK0_28;
					}
					else
						result = Resources.WEBJS_AK0_27;
					break;

				case "CMTSPOLL":
				case "CMTSIMPORT":
					if (DateTime.TryParse(value, out dateTimeValue))
					{
						result = dateTimeValue.ToString("G", CultureInfo.CurrentUICulture);
					}
					break;

				case "CMTSPOLLSTATUS":
				case "CMTSIMPORTSTATUS":
					result = value;
					// Values containing "Successful" are the ones shown in bold red when html is
					// set, and the match is case-sensitive.
					if (value.Contains("Successful") && html)
					{
						result = "<font color=red><b>" + HttpUtility.HtmlEncode(value) + "</b></font>";
					}
					break;

				case "INTERFACETYPEICON":
					// The value is a base file name, and .gif is appended. INTERFACEICON below
					// expects the full file name instead.
					result = "<img src=\"/NetPerfMon/images/Interfaces/" + HttpUtility.HtmlAttributeEncode(value) + ".gif\" border='0'>";
					break;

				case "INTERFACESPEED":
                    if (double.TryParse(value, out dblValue))
                    {
                        result = new BitsPerSecond(dblValue).ToString();
                    }
					break;

				case "INTERFACEMTU":
				case "MTU":
					if (double.TryParse(value, out dblValue))
					{
						// MTU values show up to three decimals, followed by the XMLDATA_TM0_126
						// resource.
						result = string.Format("{0:0.###} {1}", dblValue, Resources.XMLDATA_TM0_126);
					}
					break;

				case "INTERFACELASTCHANGE":
					if (DateTime.TryParse(value, out dateTimeValue))
					{
						result = dateTimeValue.ToString("g", CultureInfo.CurrentUICulture);
					}
					break;

				case "STATUS":
				case "ADMINSTATUS":
				case "OPERSTATUS":
                    // Numeric codes go straight to GetStatusText. Text is mapped through
                    // Status.StringToInt and accepted when the result is positive, or zero only
                    // for the literal word Unknown in any case. Any other text, which maps to zero
                    // or below, is shown as given.
                    if (int.TryParse(value, out intValue))
                    {
                        result = GetStatusText(intValue);    
                    }
                    else
                    {
                        intValue = Status.StringToInt(value);

                        if (intValue > 0 || (intValue == 0 && value.Equals("Unknown", StringComparison.OrdinalIgnoreCase)))
                        {
                            result = GetStatusText(intValue); 
                        }
                        else
                        {
                            result = value;
                        }                       
                    }
					break;

				case "SMALLADMINSTATUSLED":
				case "SMALLOPERSTATUSLED":
					result = "<img src=\"/NetPerfMon/images/small-" + HttpUtility.HtmlAttributeEncode(value) + "\" border=\"0\">";
					break;

				case "ADMINSTATUSLED":
				case "OPERSTATUSLED":
					result = "<img border=\"0\" src=\"/NetPerfMon/images/" + HttpUtility.HtmlAttributeEncode(value.Trim()) + "\">";
					break;

				case "INTERFACEICON":
					result = "<img src=\"/NetPerfMon/images/Interfaces/" + HttpUtility.HtmlAttributeEncode(value) + "\" border=\"0\">";
					break;

				case "INBANDWIDTH":
				case "OUTBANDWIDTH":
				case "INBPS":
				case "OUTBPS":
				case "RECVBPS":
				case "XMITBPS":
				case "BPS":
					if (double.TryParse(value, out dblValue))
					{
                        // BitsPerSecond chooses the unit and scaling. Parsing in this branch uses
                        // the current culture.
                        result = new BitsPerSecond(dblValue).ToString();
                    }
					break;

				case "INPPS":
				case "OUTPPS":
				case "INUCASTPPS":
				case "OUTUCASTPPS":
				case "INMCASTPPS":
				case "OUTMCASTPPS":
				case "RECVPPS":
				case "XMITPPS":
				case "PPS":
					if (double.TryParse(value, out dblValue))
					{
                        // PacketsPerSecond formats the rate, and parsing uses the current culture.
                        result = new PacketsPerSecond(dblValue).ToString();
                    }
					break;

				case "INPKTSIZE":
				case "OUTPKTSIZE":
					if (double.TryParse(value, out dblValue))
					{
						result = string.Format("{0:0.###} {1}", dblValue, Resources.XMLDATA_TM0_126);
					}
					break;

				case "INDISCARDSTHISHOUR":
				case "INDISCARDSTODAY":
				case "OUTDISCARDSTHISHOUR":
				case "OUTDISCARDSTODAY":
				case "IN_DISCARDS":
				case "OUT_DISCARDS":
					if (double.TryParse(value, out dblValue) && dblValue >= 0)
					{
                        // Discards and errors share the ErrorsDiscards settings. The count is
                        // formatted first and then wrapped in red or bold red only when html is
                        // set.
                        result = new Discards(dblValue).ToString();
                        if (html)
						{
							if (dblValue > SettingsDAL.GetSetting("NetPerfMon-ErrorsDiscards-Error").SettingValue)
							{
								result = "<font color='Red'><b>" + result + "</b></font>";
							}
							else if (dblValue > SettingsDAL.GetSetting("NetPerfMon-ErrorsDiscards-Warning").SettingValue)
							{
								result = "<font color='Red'>" + result + "</font>";
							}
						}
					}
					break;

				case "INERRORSTHISHOUR":
				case "INERRORSTODAY":
				case "OUTERRORSTHISHOUR":
				case "OUTERRORSTODAY":
				case "IN_ERRORS":
				case "OUT_ERRORS":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue >= 0)
					{
                        result = new Errors(dblValue).ToString();
                        if (html)
						{
							if (dblValue > SettingsDAL.GetSetting("NetPerfMon-ErrorsDiscards-Error").SettingValue)
							{
								result = "<font color=\"Red\"><b>" + result + "</b></font>";
							}
							else if (dblValue > SettingsDAL.GetSetting("NetPerfMon-ErrorsDiscards-Warning").SettingValue)
							{
								result = "<font color=\"Red\">" + result + "</font>";
							}
						}
					}
					break;

				case "MAXINBPSTODAY":
				case "MAXOUTBPSTODAY":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
                        result = new BitsPerSecond(dblValue).ToString();
                    }
					break;

				case "MAXINBPSTIME":
				case "MAXOUTBPSTIME":

					if (DateTime.TryParse(value, out dateTimeValue))
					{
						// "T" is the UI culture's long time pattern, so only the time of day is
						// shown.
						result = dateTimeValue.ToString("T", CultureInfo.CurrentUICulture);
					}
					break;

				case "COUNTER64":

					// blnValue is declared in this section, but switch sections share one scope,
					// so the RESPONDING section below reuses it and must stay textually after this
					// declaration. bool.TryParse accepts True or False in any case; exact Y or N
					// is tried next, and anything else leaves the result empty.
					bool blnValue;

					if (bool.TryParse(value, out blnValue))
					{
						result = blnValue ? Resources.WEBJS_AK0_28: Resources.WEBJS_AK0_27;
					}
					else
					{
						if (value.Equals("Y") || value.Equals("N"))
						{
							blnValue = value.Equals("Y");
							result = blnValue ? Resources.WEBJS_AK0_28 : Resources.WEBJS_AK0_27;
						}
					}

					break;

				case "SIGNALNOISE":
				case "SNR":
				case "MINSIGNALNOISE":
				case "MAXSIGNALNOISE":
				case "AVGSIGNALNOISE":
					// Signal-to-noise must be strictly positive to show. Low values are the bad
					// ones, so comparisons run downward: bold red below the error setting and red
					// below the warning setting. With warning 25 and error 20, 18.46 shows as bold
					// red "18.5".
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue > 0)
					{
						if (html)
						{
							if (dblValue < SettingsDAL.GetSetting("BroadBand-SNR-Error").SettingValue)
							{
								result = "<font color=\"red\"><b>" + string.Format("{0:0.#} {1}", dblValue, Resources.CFGDATA_TM0_132) + "</b></font>";
							}
							else if (dblValue < SettingsDAL.GetSetting("BroadBand-SNR-Warning").SettingValue)
							{
								result = "<font color=\"red\">" + string.Format("{0:0.#} {1}", dblValue, Resources.CFGDATA_TM0_132) + "</font>";
							}
							else
							{
								result = string.Format("{0:0.#} {1}", dblValue, Resources.CFGDATA_TM0_132);
							}
						}
						else
						{
							result = string.Format("{0:0.#} {1}", dblValue, Resources.CFGDATA_TM0_132);
						}
					}
					break;

				case "TOTALCODEWORDS":
				case "CODEWORDSUNERRORED":
				case "CODEWORDSCORRECTED":
				case "CODEWORDSUNCORRECTABLE":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue >= 0)
					{
						// Shows the count with up to one decimal, then a slash and the
						// WEBJS_VB0_12 resource. Negative values are dropped.
						result = string.Format("{0:0.#} / {1}", dblValue, Resources.WEBJS_VB0_12);
					}
					break;

				case "PERCENTCODEWORDSUNERRORED":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						result = string.Format("{0:0.#}", dblValue) + " %";
					}
					break;

				case "PERCENTCODEWORDSCORRECTED":
				case "PERCENTCODEWORDSUNCORRECTABLE":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue >= 0)
					{
						if (html)
						{
							if (dblValue < 0)
							{
								result = string.Empty;
							}
							else if (dblValue > SettingsDAL.GetSetting("BroadBand-Codeword-Error").SettingValue)
							{
								result = "<font color=\"red\"><b>" + string.Format("{0:0.###}", dblValue) + " %</b></font>";
							}
							else if (dblValue > SettingsDAL.GetSetting("BroadBand-Codeword-Warning").SettingValue)
							{
								result = "<font color=\"red\">" + string.Format("{0:0.###}", dblValue) + " %</font>";
							}
							else
							{
								result = string.Format("{0:0.###}", dblValue) + " %";
							}
						}
						else
						{
							result = string.Format("{0:0.###}", dblValue) + " %";
						}
					}
					break;

				case "IN_AVERAGEBPS":
				case "OUT_AVERAGEBPS":
				case "IN_MAXBPS":
				case "OUT_MAXBPS":
				case "IN_MINBPS":
				case "OUT_MINBPS":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
                        // The average, maximum and minimum values here are formatted by Bits
                        // rather than BitsPerSecond.
                        result = new Bits(dblValue).ToString();
                    }
					break;

				case "IN_TOTALBYTES":
				case "OUT_TOTALBYTES":
				case "RECVBYTES":
				case "XMITBYTES":
				case "TOTALBYTES":
				case "BYTES":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						// Byte totals use Bytes.ToString, while the memory and volume sizes
						// elsewhere use ToShort1024String.
						result = new Bytes(dblValue).ToString();
					}
					break;

				case "TOTALPACKETS":
				case "PACKETS":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						result = new Packets(dblValue).ToString();
                    }
					break;

				case "INPERCENTUTIL":
				case "OUTPERCENTUTIL":
				case "XMITPERCENTUTIL":
				case "RECVPERCENTUTIL":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue >= 0)
					{
						if (html)
						{
							if (dblValue > SettingsDAL.GetSetting("NetPerfMon-PercentUtilization-Error").SettingValue)
							{
								// Shows up to four decimals. html colouring compares against the
								// PercentUtilization settings and applies to non-negative values
								// only.
								result = "<font color=\"red\"><b>" + string.Format("{0:0.####}", dblValue) + " %</b></font>";
							}
							else if (dblValue > SettingsDAL.GetSetting("NetPerfMon-PercentUtilization-Warning").SettingValue)
							{
								result = "<font color=\"red\">" + string.Format("{0:0.####}", dblValue) + " %</font>";
							}
							else
							{
								result = string.Format("{0:0.####}", dblValue) + " %";
							}
						}
						else
						{
							result = string.Format("{0:0.####}", dblValue) + " %";
						}
					}
					break;

				case "INPERCENTUTILBAR":
				case "OUTPERCENTUTILBAR":
				case "PERCENTUTILBAR":
				case "XMITPERCENTUTILBAR":
				case "RECVPERCENTUTILBAR":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue >= 0)
					{
						// Values over 100 are capped, so the bar is at most 100 pixels wide.
						// Convert.ToInt32 rounds to the nearest whole pixel with ties going to
						// even, so 50.5 becomes 50 and 51.5 becomes 52.
						if (dblValue > 100)
						{
							dblValue = 100;
						}

						if (dblValue > SettingsDAL.GetSetting("NetPerfMon-PercentUtilization-Error").SettingValue)
						{
							result = "<img src=\"/NetPerfMon/images/Bar.Red.gif\" height=10 border=\"0\" width=" + Convert.ToInt32(dblValue).ToString() + "/>";
						}
						else if (dblValue > SettingsDAL.GetSetting("NetPerfMon-PercentUtilization-Warning").SettingValue)
						{
							result = "<img src=\"/NetPerfMon/images/Bar.Yellow.gif\" height=10 border=\"0\" width=" + Convert.ToInt32(dblValue).ToString() + "/>";
						}
						else
						{
							result = "<img src=\"/NetPerfMon/images/Bar.Green.gif\" height=10 border=\"0\" width=" + Convert.ToInt32(dblValue).ToString() + "/>";
						}
					}
					break;

				case "REDBAR":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue >= 0)
					{
						// The fixed-colour bars share this pattern: non-negative values only,
						// capped at 100 and rounded to a whole pixel width, with no threshold
						// check.
						if (dblValue > 100)
						{
							dblValue = 100;
						}

						result = "<img src=\"/NetPerfMon/images/Bar.Red.gif\" height=10 border=\"0\" width=" +
								 (Convert.ToInt32(dblValue)) + "/>";
					}
					break;

				case "YELLOWBAR":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue >= 0)
					{
						if (dblValue > 100)
						{
							dblValue = 100;
						}

						result = "<img src=\"/NetPerfMon/images/Bar.Yellow.gif\" height=10 border=\"0\" width=" +
								 (Convert.ToInt32(dblValue)) + "/>";
					}
					break;

				case "GREENBAR":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue >= 0)
					{
						if (dblValue > 100)
						{
							dblValue = 100;
						}

						result = "<img src=\"/NetPerfMon/images/Bar.Green.gif\" height=10 border=\"0\" width=" +
								 (Convert.ToInt32(dblValue)) + "/>";
					}
					break;

				case "BLUEBAR":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue >= 0)
					{
						if (dblValue > 100)
						{
							dblValue = 100;
						}

						result = "<img src=\"/NetPerfMon/images/Bar.Blue.gif\" height=10 border=\"0\" width=" +
								 (Convert.ToInt32(dblValue)) + "/>";
					}
					break;

				case "LIGHTREDBAR":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue >= 0)
					{
						if (dblValue > 100)
						{
							dblValue = 100;
						}

						result = "<img src=\"/NetPerfMon/images/Bar.LightRed.gif\" height=10 border=\"0\" width=" +
								 (Convert.ToInt32(dblValue)) + "/>";
					}
					break;

				case "LIGHTBLUEBAR":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue >= 0)
					{
						if (dblValue > 100)
						{
							dblValue = 100;
						}

						result = "<img src=\"/NetPerfMon/images/Bar.LightBlue.gif\" height=10 border=\"0\" width=" +
								 (Convert.ToInt32(dblValue)) + "/>";
					}
					break;

				case "LIGHTGREENBAR":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue >= 0)
					{
						if (dblValue > 100)
						{
							dblValue = 100;
						}

						result = "<img src=\"/NetPerfMon/images/Bar.LightGreen.gif\" height=10 border=\"0\" width=" +
								 (Convert.ToInt32(dblValue)) + "/>";
					}
					break;

				case "VOLUMETYPEICON":
				case "SMALLVOLUMETYPEICON":
					result = "<img src=\"/NetPerfMon/images/volumes/" + HttpUtility.HtmlAttributeEncode(value) + "\" border=\"0\">";
					break;

				case "VOLUMEPERCENTUSED":
				case "PERCENTUSED":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue >= 0)
					{
						if (html)
						{
							if (dblValue > SettingsDAL.GetSetting("NetPerfMon-DiskSpace-Error").SettingValue)
							{
								result = "<font color=\"Red\"><b>" + string.Format("{0:0.##}", dblValue) + "%</b></font>";
							}
							else if (dblValue > SettingsDAL.GetSetting("NetPerfMon-DiskSpace-Warning").SettingValue)
							{
								result = "<font color=\"red\">" + string.Format("{0:0.##}", dblValue) + "%</font>";
							}
							else
							{
								result = string.Format("{0:0.##}", dblValue) + "%";
							}
						}
						else
						{
							// Without html, the percentage is rounded to a whole number, so 87.6
							// gives "88 %". With html it keeps up to two decimals and has no space
							// before the percent sign.
							result = Convert.ToInt32(dblValue).ToString() + " %";
						}
					}
					break;

				case "VOLUMEPERCENTUSEDBAR":
				case "PERCENTUSEDBAR":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue >= 0)
					{
						if (dblValue > SettingsDAL.GetSetting("NetPerfMon-DiskSpace-Error").SettingValue)
						{
							// Unlike the utilisation bars, the disk bars are not capped, and the
							// width uses the value with up to three decimals.
							result = "<img src=\"/NetPerfMon/images/Bar.Red.gif\" height=10 border=\"0\" width=" + dblValue.ToString("0.###") + "/>";
						}
						else if (dblValue > SettingsDAL.GetSetting("NetPerfMon-DiskSpace-Warning").SettingValue)
						{
							result = "<img src=\"/NetPerfMon/images/Bar.Yellow.gif\" height=10 border=\"0\" width=" + dblValue.ToString("0.###") + "/>";
						}
						else
						{
							result = "<img src=\"/NetPerfMon/images/Bar.Green.gif\" height=10 border=\"0\" width=" + dblValue.ToString("0.###") + "/>";
						}
					}
					break;

				case "VOLUMEPERCENTAVAILABLE":
				case "PERCENTAVAILABLE":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue >= 0)
					{
						if (html)
						{
							if (dblValue < 100 - SettingsDAL.GetSetting("NetPerfMon-DiskSpace-Error").SettingValue)
							{
								result = "<font color=\"Red\"><b>" + string.Format("{0:0.####}", dblValue) + "%</b></font>";
							}
							else if (dblValue < 100 - SettingsDAL.GetSetting("NetPerfMon-DiskSpace-Warning").SettingValue)
							{
								result = "<font color=\"red\">" + string.Format("{0:0.####}", dblValue) + "%</font>";
							}
							else
							{
								result = string.Format("{0:0.####}", dblValue) + "%";
							}
						}
						else
						{
							result = Convert.ToInt32(dblValue).ToString() + " %";
						}
					}
					break;

				case "VOLUMEPERCENTAVAILABLEBAR":
				case "PERCENTAVAILABLEBAR":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue >= 0)
					{
						if (dblValue < 100 - SettingsDAL.GetSetting("NetPerfMon-DiskSpace-Error").SettingValue)
						{
							result = "<img src=\"/NetPerfMon/images/Bar.Red.gif\" height=10 border=\"0\" width=" + dblValue.ToString("0.###") + "/>";
						}
						else if (dblValue < 100 - SettingsDAL.GetSetting("NetPerfMon-DiskSpace-Warning").SettingValue)
						{
							result = "<img src=\"/NetPerfMon/images/Bar.Yellow.gif\" height=10 border=\"0\" width=" + dblValue.ToString("0.###") + "/>";
						}
						else
						{
							result = "<img src=\"/NetPerfMon/images/Bar.Green.gif\" height=10 border=\"0\" width=" + dblValue.ToString("0.###") + "/>";
						}
					}
					break;

				case "VOLUMESPACEUSED":
				case "SPACEUSED":
				case "SPACEAVAILABLE":
				case "VOLUMESPACEAVAILABLE":
				case "AVGDISKUSED":
				case "SIZE":
				case "VOLUMESIZE":
				case "TOTALSIZE":
					if (double.TryParse(value, out dblValue))
					{
                        // Volume sizes are parsed with the current culture and rendered in
                        // 1024-based short form through Bytes.
                        result = new Bytes(dblValue).ToShort1024String(); 
					}
					break;

				case "VOLUMERESPONDING":
				case "RESPONDING":
					if (!bool.TryParse(value, out blnValue))
					{
						// Unparsable values other than an exact Y or N break out with an empty
						// result. A false value is shown in bold red only when html is set.
						if (!value.Equals("Y") && !value.Equals("N"))
						{
							break;
						}
						blnValue = value.Equals("Y");
					}

					if (blnValue)
					{
						result = Resources.WEBJS_AK0_28;
					}
					else
					{
						result = html ? string.Format("<font color=\"red\"><b>{0}</b></font>", Resources.WEBJS_AK0_27) : Resources.WEBJS_AK0_27;
					}
					break;

				case "ALLOCATIONFAILURESTHISHOUR":
				case "ALLOCATIONFAILURESTODAY":
					if (double.TryParse(value, out dblValue))
					{
						// The original text is kept rather than the parsed number, followed by the
						// XMLDATA_IB0_10 resource.
						result = value + string.Format(" {0}", Resources.XMLDATA_IB0_10);
					}
					break;

				case "UNKNOWN":

					// Null or empty values show CFGDATA_VT0_20 instead of nothing.
					if (string.IsNullOrEmpty(value))
					{
						result = Resources.CFGDATA_VT0_20;
					}
					else
					{
						result = value;
					}
					break;

				case "MODEMS":
				case "CMTSS":
					result = value + string.Format(" {0}", Resources.LIBCODE_VB1_33);
					break;

				case "FIRSTRESPONSE":
				case "FIRST RESPONSE":
				case "LASTRESPONSE":
				case "LAST RESPONSE":
				case "LASTDISCOVERY":
				case "LAST DISCOVERY":
				case "LASTPOLL":
				case "LAST POLL":
				case "COLLECTSTATSUNTIL":
				case "COLLECT STATS UNTIL":
					if (DateTime.TryParse(value, out dateTimeValue))
					{
						result = dateTimeValue.ToString("G", CultureInfo.CurrentUICulture);
					}
					break;

				case "ROUNDTRIPTIME":
				case "ROUND TRIP TIME":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						// Shows the round-trip time with exactly two decimals, followed by
						// XMLDATA_IB0_9.
						result = string.Format("{0:0.00} {1}", dblValue, Resources.XMLDATA_IB0_9);
					}
					break;

				case "CMTSRXPOWER":
				case "CMTS RX POWER":
				case "CMTS RECEIVE POWER":
				case "MODEMRXPOWER":
				case "MODEM RX POWER":
				case "MODEM RECEIVE POWER":
				case "MODEMTXPOWER":
				case "MODEM TX POWER":
				case "MODEM TRANSMIT POWER":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						result = string.Format("{0:0.00} {1}", dblValue, Resources.LIBCODE_VB1_34);
					}
					break;

				case "CMTSRXSNR":
				case "CMTS RX SNR":
				case "CMTS RECEIVE SNR":
				case "MODEMRXSNR":
				case "MODEM RX SNR":
				case "MODEM RECEIVE SNR":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						result = string.Format("{0:0.00} {1}", dblValue, Resources.CFGDATA_TM0_132);
					}
					break;

				case "MODEMCLOCKOFFSET":
				case "MODEM CLOCK OFFSET":
				case "CLOCK OFFSET":
					if (DateTime.TryParse(value, out dateTimeValue))
					{
						tsValue = DateTime.Now.Subtract(dateTimeValue);
						// Seconds is the seconds component of the elapsed span, not its total. For
						// example, 125 seconds elapsed gives "5".
						result = tsValue.Seconds.ToString();
					}
					break;

				case "QOS":
					result = value;
					break;

				case "PERCENTONLINE":
				case "PERCENT ONLINE":
				case "PERCENTOFFLINE":
				case "PERCENT OFFLINE":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						result = string.Format("{0:0.00}", dblValue) + " %";
					}
					break;

				case "MINONLINETIME":
				case "MIN TIME ONLINE":
				case "MIN ONLINE TIME":
				case "MAXONLINETIME":
				case "MAX TIME ONLINE":
				case "MAX ONLINE TIME":
				case "AVGONLINETIME":
				case "AVG TIME ONLINE":
				case "AVG ONLINE TIME":
				case "MINOFFLINETIME":
				case "MIN TIME OFFLINE":
				case "MIN OFFLINE TIME":
				case "MAXOFFLINETIME":
				case "MAX TIME OFFLINE":
				case "MAX OFFLINE TIME":
				case "AVGOFFLINETIME":
				case "AVG TIME OFFLINE":
				case "AVG OFFLINE TIME":
					if (DateTime.TryParse(value, out dateTimeValue))
					{
						tsValue = DateTime.Now.Subtract(dateTimeValue);
						// Minutes is likewise the minutes component of the elapsed span. For
						// example, 3700 seconds (1 h 1 min 40 s) gives "1".
						result = tsValue.Minutes.ToString();
					}
					break;

				case "CPEDEVICES":
				case "CPE DEVICES":
				case "CPEMAXDEVICES":
				case "MAX CPE DEVICES":
					// Device counts are not parsed. The raw text is followed by LIBCODE_VB1_35.
					result = string.Format("{0} {1}", value, Resources.LIBCODE_VB1_35);
					break;

				case "MAXPOWER":
				case "MAX POWER":
				case "ADJUSTEDPOWER":
				case "ADJUSTED POWER":
				case "HIGHPOWER":
				case "HIGH POWER":
				case "LOWPOWER":
				case "LOW POWER":
				case "MAXTIMINGOFFSET":
				case "MAX TIMING OFFSET":
				case "LASTDROP":
				case "LAST DROP":
				case "HIGHDSPKTDROPS":
				case "HIGH DS PKT DROPS":
				case "HIGH DOWNSTREAM PACKET DROPS":
				case "HIGHCRCERRORS":
				case "HIGH CRC ERRORS":
				case "HIGHMISSRATIO":
				case "HIGH MISS RATIO":
				case "LASTFLAP":
				case "LAST FLAP":
				case "LOWSNR":
				case "LOW SNR":
				case "HIGHTRAFFIC":
				case "HIGH TRAFFIC":
				case "LASTFLAPCOUNTERCOLLECTION":
				case "LAST FLAP COUNTER COLLECTION":
				case "LASTTRAFFICCOUNTERCOLLECTION":
				case "LAST TRAFFIC COUNTER COLLECTION":
				case "LASTCODEWORDCOUNTERCOLLECTION":
				case "LAST CODEWORD COUNTER COLLECTION":
					if (DateTime.TryParse(value, out dateTimeValue))
					{
						// Parsable times use the UI culture's short date with long time. Anything
						// else, including an empty value, shows LIBCODE_TM0_29.
						result = dateTimeValue.ToString("G", CultureInfo.CurrentUICulture);
					}
					else
					{
						result = Resources.LIBCODE_TM0_29;
					}
					break;

				case "INSERTRATE":
				case "INSERT RATE":
				case "POWERADJUSTRATE":
				case "POWER ADJUST RATE":
				case "FLAPRATE":
				case "FLAP RATE":
				case "MISSRATIO":
				case "MISS RATIO":
				case "DSPKTDROPRATE":
				case "DOWNSTEREAM PACKET DROP RATE":
				case "CRCERRORATE":
				case "CRC ERROR RATE":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue > 0)
					{
						// Only positive rates show: the rate with two decimals, followed by
						// TRAPSERVICECODE_SO_22 formatted with " / " as its argument.
						result = string.Format("{0:0.00}", dblValue) + string.Format(Resources.TRAPSERVICECODE_SO_22, " / ");
					}
					break;

				case "RXAVGBPS":
				case "AVERAGE RECEIVE BPS":
				case "AVG RX BPS":
				case "AVG RECV BPS":
				case "AVGRXBPS":
				case "TXAVGBPS":
				case "AVERAGE TRANSMIT BPS":
				case "AVG TX BPS":
				case "AVG XMIT BPS":
				case "AVGTXBPS":
					if (double.TryParse(value, out dblValue))
					{
						// Parsing here only validates the text. BitsPerSecond receives the
						// original string, not dblValue.
						result = new BitsPerSecond(value).ToString();
					}
					break;

				case "PERCENTUNERRORED":
				case "PERCENTCORRECTED":
				case "PERCENTUNCORRECTED":
				case "PERCENTUNCORRECTABLE":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue) && dblValue > 0)
					{
						result = string.Format("{0:0.##}", dblValue) + " %";
					}
					break;

				case "RAWINSERTS":
				case "RAW INSERTS":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						result = string.Format("{0:0.##} {1}", dblValue, Resources.FILEDATA_VB1_307);
					}
					break;

				case "RAWPOWERADJUSTS":
				case "RAW POWER ADJUSTS":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						result = string.Format("{0:0.##} {1}", dblValue, Resources.LIBCODE_VB1_36);
					}
					break;

				case "RAWFLAPS":
				case "RAW FLAPS":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						result = string.Format("{0:0.##} {1}", dblValue, Resources.FILEDATA_VB1_309);
					}
					break;

				case "RAWDSPKTDROPS":
				case "RAW DOWNSTREAM PACKET DROPS":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						result = string.Format("{0:0.##} {1}", dblValue, Resources.LIBCODE_VB1_37);
					}
					break;

				case "RAWHITS":
				case "RAW HITS":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						result = string.Format("{0:0.##} {1}", dblValue, Resources.LIBCODE_VB1_38);
					}
					break;

				case "RAWMISSES":
				case "RAW MISSES":
				case "RAWMISS":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						result = string.Format("{0:0.##} {1}", dblValue, Resources.LIBCODE_VB1_39);
					}
					break;

				case "RAWCRC":
				case "RAW CRC":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						result = string.Format("{0:0.##} {1}", dblValue, Resources.LIBCODE_VB1_40);
					}
					break;

				case "RAWRXOCTETS":
				case "RAW RX OCTETS":
				case "RAW RECV OCTETS":
				case "RAWTXOCTETS":
				case "RAW TX OCTETS":
				case "RAW XMIT OCTETS":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						result = string.Format("{0:0.##} {1}", dblValue, Resources.LIBCODE_VB1_41);
					}
					break;

				case "RAWUNERRORED":
				case "RAW UNERRORED":
				case "RAWCORRECTED":
				case "RAW CORRECTED":
				case "RAWUNCORRECTED":
				case "RAW UNCORRECTED":
				case "RAW UNCORRECTABLE":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						result = string.Format("{0:0.##} {1}", dblValue, Resources.LIBCODE_VB1_42);
					}
					break;

				case "MAXUPSTREAMBANDWIDTH":
				case "GUARANTEEUPSTREAMBANDWIDTH":
				case "MAXDOWNSTREAMBANDWIDTH":
					if (double.TryParse(value, out dblValue))
					{
                        result = new BitsPerSecond(dblValue).ToString();
                    }
					break;

				case "MAXTXBURST":
					if (double.TryParse(value, out dblValue))
					{
                        result = new Bytes(dblValue).ToString();
                    }
					break;

				case "UNSOLICITGRANTSIZE":
					result = string.Format("{0} {1}", value, Resources.CFGDATA_TM0_18);
					break;

				case "UNSOLICITGRANTINTERVAL":
					result = string.Format("{0} {1}", value, Resources.LIBCODE_VB1_43);
					break;

				case "FREQUENCY":
				case "CHANNELWIDTH":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						result = string.Format("{0:0.00} {1}", dblValue, Resources.LIBCODE_VB1_44);
					}
					break;

				case "SYMBOLRATE":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						result = string.Format("{0:0.00} {1}", dblValue, Resources.LIBCODE_VB1_45);
					}
					break;

				case "POLLINGCOMPLETION":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						result = string.Format("{0:0.00}", dblValue) + " %";
					}
					break;

				case "KEEPALIVE":
					if (DateTime.TryParse(value, out dateTimeValue))
					{
						var dtNow = DateTime.Now;
						tsValue = dtNow.Subtract(dateTimeValue);
						// Counts whole seconds since the last keep-alive, with future times
						// clamped to 0. Zero seconds and one second get their own resource texts.
						// Above 360 seconds the count is bold red whatever the html flag, so 400
						// seconds gives a red "400" followed by LIBCODE_VB1_48.
						int intKeepAlive = (int)tsValue.TotalSeconds;

						if (intKeepAlive < 0)
						{
							intKeepAlive = 0;
						}

						if (intKeepAlive == 0)
						{
							result = Resources.LIBCODE_VB1_46;
						}
						else if (intKeepAlive == 1)
						{
							result = Resources.LIBCODE_VB1_47;
						}
						else if (intKeepAlive > 360)
						{
							result = string.Format("<font color=red><b>{0} {1} </b></font>", intKeepAlive.ToString(), Resources.LIBCODE_VB1_48);
						}
						else
						{
							result = string.Format("{0} {1}", intKeepAlive.ToString(), Resources.LIBCODE_VB1_48);
						}
					}
					break;

				case "POWERLEVEL1":
				case "POWERLEVEL2":
				case "POWERLEVEL3":
				case "POWERLEVEL4":
				case "POWERLEVEL5":
				case "POWERLEVEL6":
				case "POWERLEVEL7":
				case "POWERLEVEL8":
				case "CURRENTTXPOWERLEVEL":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						// Power levels show one optional decimal, so 12.04 gives "12", followed by
						// LIBCODE_VB1_49.
						result = string.Format("{0:0.#} {1}", dblValue, Resources.LIBCODE_VB1_49);
					}
					break;

				case "TXFAILEDPERMIN":
				case "TXRETRIESPERMIN":
				case "TXMULTIPLERETRIESPERMIN":
				case "RXDUPLICATESPERMIN":
				case "TXSUCCESSFULPERMIN":
				case "RTSFAILUREPERMIN":
				case "RXACKFAILUREPERMIN":
				case "RXFCSERRORPERMIN":
				case "RXWEPUNDECRYPTABLEPERMIN":
				case "TXDEFERENERGYPERMIN":
				case "RXCRCFRAMEERRORSPERMIN":
				case "RXSSIDMISMATCHESPERMIN":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						// Per-minute wireless counters show exactly two decimals, then a slash and
						// LIBCODE_VB1_50.
						result = string.Format("{0:0.00} / {1}", dblValue, Resources.LIBCODE_VB1_50);
					}
					break;

				case "TOTALPACKETSTX":
				case "TOTALPACKETSRX":
					if (double.TryParse(value, out dblValue))
					{
						result = new Packets(dblValue).ToString();
                    }
					break;

				case "SIGNALSTRENGTH":
					result = string.Format("{0} {1}", value, Resources.CFGDATA_TM0_132);
					break;

				case "SIGNALQUALITY":
					result = value + "%";
					break;

				case "TOTALBYTESRX":
				case "TOTALBYTESTX":
					if (double.TryParse(value, out dblValue))
					{
						result = new Bytes(dblValue).ToString();
                    }
					break;

				case "CURRENTTXBPS":
				case "CURRENTRXBPS":
					if (double.TryParse(value, out dblValue))
					{
                        result = new BitsPerSecond(dblValue).ToString();
                    }
					break;

				case "CURRENTTXANTENNA":
					// The exact text 1, 2 or 3 selects LIBCODE_VB1_51 to _53. Anything else,
					// including an empty value, selects TRAPSERVICECODE_SO_5.
					switch (value)
					{
						case "1":
							result = Resources.LIBCODE_VB1_51;
							break;
						case "2":
							result = Resources.LIBCODE_VB1_52;
							break;
						case "3":
							result = Resources.LIBCODE_VB1_53;
							break;
						default:
							result = Resources.TRAPSERVICECODE_SO_5;
							break;
					}
					break;

				case "MAXWEPRATE":
					// The raw value fills the single placeholder of CFGDATA_VT0_25.
					result = string.Format(Resources.CFGDATA_VT0_25, value);
					break;

				case "SMALLSIGNALSTRENGTHICON":
				case "SIGNALSTRENGTHICON":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						// Zero selects the .0 image. Negative readings select the .5 image with
						// the number in the alt text. Positive readings produce no output.
						if (dblValue == 0)
						{
							result = string.Format("<img border=0 src=\"/WirelessNetworks/images/Small.SignalStrength.0.gif\" Alt=\"{0}\">", Resources.LIBCODE_VB1_54);
						}
						else if (dblValue < 0)
						{
							result = string.Format("<img border=0 src=\"/WirelessNetworks/images/Small.SignalStrength.5.gif\" Alt=\"{0}\">", string.Format(Resources.LIBCODE_VB1_55, string.Format("{0:0.###}", dblValue)));
						}
					}
					break;

				case "SMALLSIGNALQUALITYICON":
				case "SIGNALQUALITYICON":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						// Unlike signal strength, any non-zero quality, positive or negative, gets
						// the .5 image with the number in the alt text.
						if (dblValue == 0)
						{
							result = string.Format("<img border=0 src=\"/WirelessNetworks/images/Small.SignalStrength.0.gif\" Alt=\"{0}\">", Resources.LIBCODE_VB1_56);
						}
						else
						{
							result = string.Format("<img border=0 src=\"/WirelessNetworks/images/Small.SignalStrength.5.gif\" Alt=\"{0}\">", string.Format(Resources.LIBCODE_VB1_57, string.Format("{0:0.###}", dblValue)));
						}
					}
					break;

				case "WIRELESSPOLLINTERVAL":
					// The exact text 1 uses the TRAPSERVICECODE_SO_22 format. Every other value
					// gets the XMLDATA_IB0_8 resource appended.
					if (value == "1")
					{
						result = string.Format(Resources.TRAPSERVICECODE_SO_22, value);
					}
					else
					{
						result = string.Format("{0} {1}", value, Resources.XMLDATA_IB0_8);
					}
					break;

				case "TIMEASSOCIATED":
				case "TIMEDEASSOCIATED":
				case "WIRELESSLASTSTATPOLL":
					if (DateTime.TryParse(value, out dateTimeValue))
					{
						// Parsed years before 1900 are treated as unset and shown as
						// LIBCODE_TM0_29.
						if (dateTimeValue.Year < 1900)
						{
							result = Resources.LIBCODE_TM0_29;
						}
						else
						{
							result = dateTimeValue.ToString("G", CultureInfo.CurrentUICulture);
						}
					}
					break;

				case "PERCENTTOTAL":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						result = string.Format("{0:0.00}", dblValue) + " %";
					}
					break;

				case "COUNTRYCODE":

					if (cooked)
					{
						// The code is trimmed and used as a flag image name, and an empty code
						// shows Unknown.gif.
						value = value.Trim();
						if (!string.IsNullOrEmpty(value))
						{
							result = "<img src=\"/NetPerfMon/Images/Flags/" + HttpUtility.HtmlAttributeEncode(value) + ".gif\">";
						}
						else
						{
							result = "<img src=\"/NetPerfMon/Images/Flags/Unknown.gif\">";
						}
					}
					else
					{
						result = value;
					}
					break;

				case "COUNTRY":
					// An empty value and the exact text N/A each get their own resource text. Any
					// other country passes through unchanged.
					switch (value)
					{
						case "":
							result = Resources.DISCOVERYPLUGIN_TMR002_Unknown_MachineType;
							break;

						case "N/A":
							result = Resources.LIBCODE_VB1_58;
							break;

						default:
							result = value;
							break;
					}
					break;

				case "ENDPOINTICON":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						// The value is a number that packs the address in groups of three decimal
						// digits, and Double2IP turns it into dotted text.
						result = Double2IP(dblValue);
					}
					break;

				case "CUSTOMPOLLERVALUE":
					if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out dblValue))
					{
						// Dimensionless handles any scaling of custom poller numbers.
						result = new Dimensionless(dblValue).ToString();
						
					}
					break;

				case "IOSIMAGE":
					switch (value)
					{
						case "Unknown":
							result = Resources.DISCOVERYPLUGIN_TMR001_Unknown_Vendor;
							break;
						default:
							result = value.ToString();
							break;
					}
					break;

				case "EXTERNAL":
					switch (value)
					{
						case "False":
							result = Resources.WEBJS_AK0_27;
							break;

						case "True":
							result = Resources.WEBJS_AK0_28;
							break;
						default:
							result = value.ToString();
							break;
					}
					break;

				case "IPSORT":
				case "POLLING ENGINE":
					// These names always render as an empty string.
					break;

				default:

					// Unlisted names are still cooked when the value parses as a date, in which
					// case it is shown in the UI culture's general pattern. Any other text is
					// returned unchanged.
					if (!DateTime.TryParse(value, out dateTimeValue))
					{
						result = value.ToString();
					}
					else
					{
						result = dateTimeValue.ToString(CultureInfo.CurrentUICulture);
					}
					break;
			}

			return result;
		}

		#region Conversion Math

		[Obsolete("Use ValteMex.Orion.Web.DisplayTypes.Bytes.ToString")]
        public static string Convert_To_MB(double value, string unit, bool precise)
		{
		    // Defaults to four decimal places, which gives the pattern 0.0###.
		    return Convert_To_MB(value, unit, precise, 4);
		}

		[Obsolete("Use ValteMex.Orion.Web.DisplayTypes.Bytes.ToString")]
		public static string Convert_To_MB(double value, string unit, bool precise, int decimals)
		{
			// Builds the format string. The first decimal is a fixed 0 and the rest are optional
			// #, so decimals 3 gives {0:0.0##} and decimals 0 gives {0:0} with no decimal point.
			StringBuilder format = new StringBuilder("{0:0");
			for (int i = 0; i < decimals; i++)
			{
				if (i == 0)
				{
					format.Append(".0");
				}
				else
				{
					format.Append("#");
				}
			}
			format.Append("}");

			// A value of -2 is displayed as 0.
			if (value == -2)
				value = 0;

			long div;
			// precise selects 1024-based division. The thresholds below stay decimal in either
			// case, so precise changes only the scaled number, not which unit prefix is chosen.
			if (precise)
			{
				div = 1024;
			}
			else
			{
				div = 1000;
			}

			// Checks the largest unit first, and each step uses the matching MACROPARSERCODE_IBO_8
			// to _4 prefix before the unit. With precise false, 2500000 becomes 2.5 with IBO_5 and
			// 9601 becomes 9.601 with IBO_4. Values of 9600 and below print unscaled, e.g. 9600.0,
			// a space and the unit.
			if (Math.Abs(value) >= 1e15)
				return string.Format(format.ToString(), (value / Math.Pow(div, 5))) +
					string.Format(" {0}{1}", Resources.MACROPARSERCODE_IBO_8, unit);
			if (Math.Abs(value) >= 1e12)
				return string.Format(format.ToString(), (value / Math.Pow(div, 4))) +
					string.Format(" {0}{1}", Resources.MACROPARSERCODE_IBO_7, unit);
			if (Math.Abs(value) >= 1e9)
				return string.Format(format.ToString(), (value / Math.Pow(div, 3))) +
					string.Format(" {0}{1}", Resources.MACROPARSERCODE_IBO_6, unit);
			if (Math.Abs(value) >= 1e6)
				return string.Format(format.ToString(), (value / Math.Pow(div, 2))) +
				   string.Format(" {0}{1}", Resources.MACROPARSERCODE_IBO_5, unit);
			if (Math.Abs(value) > 9600)
				return string.Format(format.ToString(), (value / div)) +
					string.Format(" {0}{1}", Resources.MACROPARSERCODE_IBO_4, unit);

			return string.Format(format.ToString(), value) + " " + unit;
		}

		[Obsolete("Use ValteMex.Orion.Web.DisplayTypes.Bytes.ToString")]
		public static string Convert_To_MBOldStyle(double value, string unit, bool precise)
		{
			// Uses the same scaling as Convert_To_MB but fixed formats per range. Above 9e6 the
			// IBO_5 value is a whole number; from 1e6 it has one or two decimals. Above 50000 it
			// shows whole thousands, and above 9600 one decimal. With precise false, 60000 gives
			// 60 and 2000000 gives 2.0.
			if (value == -2)
				value = 0;

			long div;
			if (precise)
			{
				div = 1024;
			}
			else
			{
				div = 1000;
			}

			if (Math.Abs(value) >= 1e15)
				return string.Format("{0:0.0}", (value / Math.Pow(div, 5))) +
					string.Format(" {0}{1}", Resources.MACROPARSERCODE_IBO_8, unit);
			if (Math.Abs(value) >= 1e12)
				return string.Format("{0:0.0}", (value / Math.Pow(div, 4))) +
					string.Format(" {0}{1}", Resources.MACROPARSERCODE_IBO_7, unit);
			if (Math.Abs(value) >= 1e9)
				return string.Format("{0:0.0}", (value / Math.Pow(div, 3))) +
					string.Format(" {0}{1}", Resources.MACROPARSERCODE_IBO_6, unit);
			if (Math.Abs(value) > 9e6)
				return string.Format("{0:0}", (value / Math.Pow(div, 2))) +
				   string.Format(" {0}{1}", Resources.MACROPARSERCODE_IBO_5, unit);
			if (Math.Abs(value) >= 1e6)
				return string.Format("{0:0.0#}", (value / Math.Pow(div, 2))) +
					string.Format(" {0}{1}", Resources.MACROPARSERCODE_IBO_5, unit);
			if (Math.Abs(value) > 50000)
				return string.Format("{0:0}", (value / div)) +
					string.Format(" {0}{1}", Resources.MACROPARSERCODE_IBO_4, unit);
			if (Math.Abs(value) > 9600)
				return string.Format("{0:0.0}", (value / div)) +
					string.Format(" {0}{1}", Resources.MACROPARSERCODE_IBO_4, unit);

			return string.Format("{0:0}", value) + " " + unit;
		}

		#endregion Conversion Math

		public static string ReformatDateTime(object v)
		{
			return  (Convert.ToDouble(v) - 2).ToString(CultureInfo.CurrentUICulture).Replace(",", ".");
		}

		[Obsolete("Use ValteMex.Orion.Web.DisplayTypes.Bytes.ToString")]
		public static string ConvertToRank(double baseValue, MacrosUnitsType typeOfUnits)
		{
			long div;

			string Suffix = string.Empty;
			string smallFormat = string.Empty;
			string bigFormat = string.Empty;
			string shortSuffix = "k";

			MacrosUnitsType type = typeOfUnits;
			// The unit type fixes the divisor and suffix: bytes scale by 1024 with a K prefix, and
			// bps scales by 1000 with k. Any other type throws.
			switch (type)
			{
				case MacrosUnitsType.ShortByte:
					div = 1024; Suffix = "B"; smallFormat = "{0:0.0###} {1}"; bigFormat = "{0:0.##} {1}"; shortSuffix = "K";
					break;

				case MacrosUnitsType.LongByte:
					div = 1024; Suffix = "Bytes"; smallFormat = "{0:0.0###} {1}"; bigFormat = "{0:0.##} {1}"; shortSuffix = "K";
					break;

				case MacrosUnitsType.bps:
					div = 1000; Suffix = "bps"; smallFormat = "{0:0.0###} {1}"; bigFormat = "{0:0.##} {1}";
					break;

				default:
					throw new Exception("Non expected value (TypeOfUnits)");
			}

			// The range is picked by decimal magnitude even for bytes, so 1500 bytes is divided by
			// 1024 and shows as 1.5 KB, while 1000 bps shows as 1.0 kbps. Below 1000, the raw
			// value rounded to one decimal uses bigFormat, e.g. 500 B. Zero gives -Infinity from
			// Log10 and also lands here.
			if (Math.Log10(baseValue) < 3)
				// 0
				return string.Format(bigFormat, Math.Round(baseValue, 1), Suffix);
			if (Math.Log10(baseValue) < 6)
				// 1000
				return string.Format(smallFormat, Math.Round(baseValue / div, 1), shortSuffix + Suffix);
			if (Math.Log10(baseValue) < 9)
				// 1000000
				return string.Format(smallFormat, Math.Round(baseValue / Math.Pow(div, 2), 1), "M" + Suffix);
			if (Math.Log10(baseValue) < 12)
				// 1000000000
				return string.Format(smallFormat, Math.Round(baseValue / Math.Pow(div, 3), 1), "G" + Suffix);
			if (Math.Log10(baseValue) < 15)
				// 1000000000000
				return string.Format(smallFormat, Math.Round(baseValue / Math.Pow(div, 4), 1), "T" + Suffix);
			if (Math.Log10(baseValue) < 18)
				// 1000000000000000
				return string.Format(smallFormat, Math.Round(baseValue / Math.Pow(div, 5), 1), "P" + Suffix);
			
			// Reached for values of 1e18 and above, and for negatives, whose Log10 is NaN and
			// fails every comparison. The value is printed unscaled.
			return string.Format(bigFormat, baseValue, Suffix);
		}

		[Obsolete("Use ValteMex.Orion.Web.DisplayTypes.Bytes.ToString")]
		public static string ConvertToRankHandled(object baseValue, MacrosUnitsType typeOfUnits)
		{
			// Both a failed conversion and the exception for an unexpected unit type become an
			// empty string.
			try
			{
				return ConvertToRank(Convert.ToDouble(baseValue), typeOfUnits);
			}
			catch
			{
				return string.Empty;
			}
		}

        /// <summary>
        /// I should be used everywhere when static status macros are used or status short description is displayed.
        /// </summary>
        public static string GetStatusText(int status)
        {
            // Relies on the static constructor having initialised StatusInfo. Any failure in the
            // lookup is logged and replaced by StatusDesc_Unknown, so callers always get text.
            try
            {
                return StatusInfo.GetStatus(status).ShortDescription;
            }
            catch (Exception ex)
            {
                myLog.Error("Cannot get status name.", ex);
                return Resources.StatusDesc_Unknown;
            }
        }
		
		public static string Double2IP(double ip)
		{
			string strIp = string.Empty;
			for (int i = 0; i < 3; i++)
			{
				strIp = "." + Convert.ToString(ip - (Convert.ToInt32(ip / 1000) * 1000)) + strIp;
				ip = Convert.ToInt32(ip / 1000);
			}

			return Convert.ToString(ip % 1000) + strIp;
		}

	}

}
