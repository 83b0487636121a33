/*
 * Wraps an OBJECT_STATUS value for display and rollup. Implicit conversions let it move between
 * int, the enum and the struct, and FromStringInt and StringToInt turn raw text into that int.
 * Summarize folds many statuses into one. It uses either a fixed worst-first ranking or the
 * counting rules in SummarizeClassic, depending on a web setting read through RequestCache. The
 * IFormattable ToString maps format names to the English name, the enum name or an icon path under
 * /Orion/images/StatusIcons/.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Strings;
using ValteMex.Orion.Web.DAL;
using RequestCache = ValteMex.Orion.Web.DAL.RequestCache;

namespace ValteMex.Orion.Web.DisplayTypes
{
	[Serializable]
	public struct Status : IFormattable
	{
        /// <summary>
        /// Severity order used by Summarize: a later position is worse, so Down ranks highest and
        /// Unknown lowest. Statuses not listed get index -1.
        /// </summary>
        private static readonly List<OBJECT_STATUS> ranking = new List<OBJECT_STATUS>(7)
                                                         {
                                                             OBJECT_STATUS.Unknown,
                                                             OBJECT_STATUS.External,
                                                             OBJECT_STATUS.Unmanaged,
                                                             OBJECT_STATUS.Up,
                                                             OBJECT_STATUS.Warning,
                                                             OBJECT_STATUS.Unreachable,
                                                             OBJECT_STATUS.Down
                                                         };

		private OBJECT_STATUS _value;

		public OBJECT_STATUS Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public Status(OBJECT_STATUS value)
		{
			_value = value;
		}

		/// <summary>
		/// Accepts any object and parses its text. Null becomes an empty string, fails the parse
		/// and yields Unknown. "3" becomes (Status)3 through the implicit int conversion, with no
		/// range check.
		/// </summary>
		public static Status FromStringInt(object stringInt)
		{
			int parsedInt;
			if (int.TryParse(((stringInt) ?? string.Empty).ToString(), out parsedInt))
				return (Status)parsedInt;

			return new Status(OBJECT_STATUS.Unknown);
		}

		/// <summary>
		/// Inverse of ToString's names and case-sensitive; any text not listed, including null,
		/// maps to Unknown.
		/// </summary>
		public static int StringToInt(string status)
		{
			switch (status)
			{
				case "Unknown":
					return (int)OBJECT_STATUS.Unknown;
				case "Up":
					return (int)OBJECT_STATUS.Up;
				case "Down":
					return (int)OBJECT_STATUS.Down;
				case "Warning":
					return (int)OBJECT_STATUS.Warning;
				case "Shutdown":
					return (int)OBJECT_STATUS.Shutdown;
				case "Testing":
					return (int)OBJECT_STATUS.Testing;
				case "Dormant":
					return (int)OBJECT_STATUS.Dormant;
				case "Not Present":
					return (int)OBJECT_STATUS.NotPresent;
				case "Lower Layer Down":
					return (int)OBJECT_STATUS.LowerLayerDown;
				case "Unmanaged":
					return (int)OBJECT_STATUS.Unmanaged;
				case "External":
					return (int)OBJECT_STATUS.External;
				case "Unplugged":
					return (int)OBJECT_STATUS.Unplugged;
				case "Unreachable":
					return (int)OBJECT_STATUS.Unreachable;
				default:
					return (int)OBJECT_STATUS.Unknown;
			}
		}

		public static implicit operator int(Status s)
		{
			return Convert.ToInt32(s.Value);
		}

		public static implicit operator Status(int val)
		{
			// Casts without checking, so any int gives a Status even if no enum member has that
			// value.
			return new Status { Value = (OBJECT_STATUS)val };
		}

		public static implicit operator OBJECT_STATUS(Status s)
		{
			return s.Value;
		}

		public static implicit operator Status(OBJECT_STATUS s)
		{
			return new Status(s);
		}

        public static Status Summarize(IEnumerable<Status> statuses)
        {
            // When the setting is on, the result is the single worst status; otherwise the classic
            // counting rules apply.
            if (RequestCache.Get("RollupWorstStatus", () => ValteMex.Orion.Web.DAL.WebSettingsDAL.RollupWorstStatus))
            {
                // Sorting by the negated ranking index puts the worst first: for Up and Down the
                // keys are -3 and -6, so Down wins. Unranked statuses get key 1 and come last. An
                // empty sequence returns default(Status).
                return statuses.OrderBy(s => -ranking.IndexOf(s.Value)).FirstOrDefault();
            }
            else
            {
                return SummarizeClassic(statuses);
            }
        }

		private static Status SummarizeClassic(IEnumerable<Status> statuses)
		{
			// Counts per status, indexed by the enum's int value, so statuses must convert to 0
			// through 12.
			int[] cnt = new int[13];
			int all = 0;
			foreach (Status status in statuses)
			{
				cnt[(int)status]++;
				all++;
			}

			// Any Warning, or a mix of Down or Unreachable with Up, yields Warning. For example,
			// Up and Down gives Warning, while Down and Unmanaged goes on to Down.
			if ((cnt[(int)OBJECT_STATUS.Warning] > 0)
			    || ((((cnt[(int)OBJECT_STATUS.Down] + cnt[(int)OBJECT_STATUS.Unreachable]) > 0) && (cnt[(int)OBJECT_STATUS.Up] > 0))))
				return new Status(OBJECT_STATUS.Warning);

			// The "all" checks must follow the Warning test and precede the Down and Up tests.
			// With no input, all is 0 and the Unmanaged count is also 0, so an empty set yields
			// Unmanaged.
			if (cnt[(int)OBJECT_STATUS.Unmanaged] == all)
				return new Status(OBJECT_STATUS.Unmanaged);

			if (cnt[(int)OBJECT_STATUS.Unreachable] == all)
				return new Status(OBJECT_STATUS.Unreachable);

            if (cnt[(int)OBJECT_STATUS.External] == all)
                return new Status(OBJECT_STATUS.External);

			if (cnt[(int)OBJECT_STATUS.Down] > 0)
				return new Status(OBJECT_STATUS.Down);

			if (cnt[(int)OBJECT_STATUS.Up] > 0)
				return new Status(OBJECT_STATUS.Up);

			// Reached when nothing is Up or Down and no single status covers every entry, such as
			// Unreachable plus Unmanaged.
			return new Status(OBJECT_STATUS.Unknown);
		}

		#region IFormattable Members

		/// <summary>
		/// The provider argument is not used. Any spec not listed below, including an empty string,
		/// throws FormatException.
		/// </summary>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			switch (format)
			{
				case null:
					return ToString();
				case "tag":
					// Gives the enum member name, which can differ from the spaced text of the
					// parameterless ToString, as for NotPresent.
					return Value.ToString();
				case "smallled":
				case "smallimgpath":
					return SmallImagePath;
				case "led":
				case "imgpath":
					return ImagePath;
				default:
					throw new FormatException(string.Format("Invalid format string: '{0}'.", format));
			}
		}

		public override string ToString()
		{
			// Default shares the Unknown case, so unlisted values print "Unknown".
			switch (Value)
			{
				case OBJECT_STATUS.Up:
					return "Up";
				case OBJECT_STATUS.Down:
					return "Down";
				case OBJECT_STATUS.Warning:
					return "Warning";
				case OBJECT_STATUS.Unknown:
				default:
					return "Unknown";
				case OBJECT_STATUS.Shutdown:
					return "Shutdown";
				case OBJECT_STATUS.Testing:
					return "Testing";
				case OBJECT_STATUS.Dormant:
					return "Dormant";
				case OBJECT_STATUS.NotPresent:
					return "Not Present";
				case OBJECT_STATUS.LowerLayerDown:
					return "Lower Layer Down";
				case OBJECT_STATUS.Unmanaged:
					return "Unmanaged";
                case OBJECT_STATUS.External:
                    return "External";
				case OBJECT_STATUS.Unreachable:
					return "Unreachable";
                case OBJECT_STATUS.Unplugged:
                    return "Unplugged";
			}
		}

		public string ToLocalizedString()
		{
			// Same mapping as ToString but to localized resource text; unlisted values get the
			// Unknown text.
			switch (Value)
			{
				case OBJECT_STATUS.Up:
					return Resources.StatusDesc_Up;
				case OBJECT_STATUS.Down:
					return Resources.StatusDesc_Down;
				case OBJECT_STATUS.Warning:
					return Resources.StatusDesc_Warning;
				case OBJECT_STATUS.Unknown:
				default:
					return Resources.StatusDesc_Unknown;
				case OBJECT_STATUS.Shutdown:
					return Resources.StatusDesc_Shutdown;
				case OBJECT_STATUS.Testing:
					return Resources.StatusDesc_Testing;
				case OBJECT_STATUS.Dormant:
					return Resources.StatusDesc_Dormant;
				case OBJECT_STATUS.NotPresent:
					return Resources.StatusDesc_NotPresent;
				case OBJECT_STATUS.LowerLayerDown:
					return Resources.StatusDesc_LowerLayerDown;
				case OBJECT_STATUS.Unmanaged:
					return Resources.StatusDesc_Unmanaged;
                case OBJECT_STATUS.External:
                    return Resources.StatusDesc_External;
				case OBJECT_STATUS.Unplugged:
					return Resources.StatusDesc_Unplugged;
				case OBJECT_STATUS.Unreachable:
					return Resources.StatusDesc_Unreachable;
			}
		}

		private string ImagePath
		{
			get
			{
				string basepath = "/Orion/images/StatusIcons/";
				string file;
				// Testing, NotPresent, LowerLayerDown and unlisted values all share Unknown.gif.
				switch (Value)
				{
					case OBJECT_STATUS.Dormant:
						file = "Dormant.gif";
						break;
					case OBJECT_STATUS.Down:
						file = "Down.gif";
						break;
					case OBJECT_STATUS.Testing:
					case OBJECT_STATUS.NotPresent:
					case OBJECT_STATUS.LowerLayerDown:
						file = "Unknown.gif";
						break;
					case OBJECT_STATUS.Shutdown:
						file = "Shutdown.gif";
						break;
					case OBJECT_STATUS.Unknown:
						file = "Unknown.gif";
						break;
					case OBJECT_STATUS.Unmanaged:
						file = "Unmanaged.gif";
						break;
					case OBJECT_STATUS.Up:
						file = "Up.gif";
						break;
					case OBJECT_STATUS.Warning:
						file = "Warning.gif";
						break;
                    case OBJECT_STATUS.External:
                        file = "External.gif";
                        break;
					case OBJECT_STATUS.Unreachable:
						file = "Unreachable.gif";
						break;
                    case OBJECT_STATUS.Unplugged:
                        file = "Unplugged.gif";
					    break;
                    default:
						file = "Unknown.gif";
						break;
				}

				return string.Format("{0}{1}", basepath, file);
			}
		}

		private string SmallImagePath
		{
			get
			{
				// Same mapping as ImagePath. The "Small-" prefix is joined straight to the file
				// name, giving for example /Orion/images/StatusIcons/Small-Up.gif.
				string basepath = "/Orion/images/StatusIcons/Small-";
				string file;
				switch (Value)
				{
					case OBJECT_STATUS.Dormant:
						file = "Dormant.gif";
						break;
					case OBJECT_STATUS.Down:
						file = "Down.gif";
						break;
					case OBJECT_STATUS.Testing:
					case OBJECT_STATUS.NotPresent:
					case OBJECT_STATUS.LowerLayerDown:
						file = "Unknown.gif";
						break;
					case OBJECT_STATUS.Shutdown:
						file = "Shutdown.gif";
						break;
					case OBJECT_STATUS.Unknown:
						file = "Unknown.gif";
						break;
					case OBJECT_STATUS.Unmanaged:
						file = "Unmanaged.gif";
						break;
					case OBJECT_STATUS.Up:
						file = "Up.gif";
						break;
					case OBJECT_STATUS.Warning:
						file = "Warning.gif";
						break;
                    case OBJECT_STATUS.External:
                        file = "External.gif";
                        break;
					case OBJECT_STATUS.Unreachable:
						file = "Unreachable.gif";
						break;
                    case OBJECT_STATUS.Unplugged:
                        file = "Unplugged.gif";
					    break;
                    default:
						file = "Unknown.gif";
						break;
				}

				return string.Format("{0}{1}", basepath, file);
			}
		}

		#endregion
	}
}
