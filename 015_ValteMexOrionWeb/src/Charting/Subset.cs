/*
 * Accumulates one chart series from a stream of data rows and reports one aggregated figure per
 * period. Load reads the series settings from an XML node. NewPeriod clears the running min, max,
 * count and total. LoadFromDataReader folds each row into that state according to the subset type,
 * and Value or Value2 then read the result multiplied by the scaling factor. Null or DBNull cells
 * become -126000 through NullToUnknown, which most types skip, and the percent-utilization types
 * divide each reading by the inbound or outbound bandwidth chosen by Direction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ValteMex.Orion.Web.Charting
{
    public class Subset
    {
        public Subset()
        {
            // Backing store for the averaging types; it starts with room for 100 readings and
            // LoadFromDataReader grows it in steps of 100.
            mValues = new double[100];

            // mMin and mMax stay at zero here and only start from -126000 once NewPeriod runs, so
            // call NewPeriod before feeding rows to a MIN or MAX type.
            m_scalingFactor = 1f;
            Units = string.Empty;
        }

        /// <summary>
        /// The unit of measure for the data retrieved by this subset
        /// </summary>
        public string Units
        {
            get; set;
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public Color Color
        {
            get { return mColor; }
            set { mColor = value; }
        }

        public ELineType LineStyle
        {
            get { return mLineStyle; }
            set { mLineStyle = value; }
        }

        public int PointStyle
        {
            get { return mPointStyle; }
            set { mPointStyle = value; }
        }

        public double InBandwidth
        {
            get { return mInBandwidth; }
            set { mInBandwidth = value; }
        }

        public double RangeMin
        {
            get { return mRangeMin; }
            set { mRangeMin = value; }
        }

        public double RangeMax
        {
            get { return mRangeMax; }
            set { mRangeMax = value; }
        }

        public double OutBandwidth
        {
            get { return mOutBandwidth; }
            set { mOutBandwidth = value; }
        }

        public string Direction
        {
            get { return mDirection; }
            set { mDirection = value; }
        }

        public string SubsetType
        {
            get { return mSubsetType; }
            set { mSubsetType = value; }
        }

        
        /// <summary>
        /// Please use the other overloaded methods. I think the flow and readability around this method 
        /// is different and not as good
        /// </summary>
        public void SetField(string field, bool extractDashes)
        {
            // Forwards with splitWithDot on, so a dotted single field keeps only the text after
            // its first dot.
            SetField(field, extractDashes, true);
        }

        /// <summary>
        /// With extractDashes set and a comma present, the text is split at the first comma into
        /// Field and Field2, both trimmed: "a.In, a.Out" gives "a.In" and "a.Out", so dots survive
        /// in this branch. Otherwise, with splitWithDot set, "T.InBps" becomes "InBps", and text
        /// with no dot is stored untrimmed. Field2 is written only in the comma branch, so a value
        /// set earlier stays in place.
        /// </summary>
        public void SetField(string field, bool extractDashes, bool splitWithDot)
        {
            if (extractDashes && field.Contains(","))
            {
                // since we know it's mulitdimensional and there are two fields that
                // need storing, we no longer need the first '.'.
                mField = field.Substring(0, field.IndexOf(",")).Trim();
                mField2 = field.Substring(field.IndexOf(",") + 1).Trim();
            }
            else
            {
                if(field.Contains(".") && splitWithDot)
                    mField = field.Substring(field.IndexOf(".") + 1).Trim();
                else
                    mField = field;
            }
        }

        public string Field
        {
            get { return mField; }
        }

        public string Field2
        {
            get { return mField2; }
        }

        /// <summary>
        /// Multiplier that Value and Value2 apply to every result except their -126000 and 0.0001
        /// returns.
        /// </summary>
        public double ScalingFactor
        {
            get { return m_scalingFactor; }
            set { m_scalingFactor = value; }
        }

        /// <summary>
        /// Starts a new aggregation window. Min and max return to the -126000 marker that the MIN
        /// and MAX branches test for, count and total go to zero, and the scaling factor goes back
        /// to 1, so set ScalingFactor after this call. mValues keeps its old contents, but only the
        /// first mCount entries are ever read.
        /// </summary>
        public void NewPeriod()
        {
            mMin = -126000;
            mMax = -126000;
            mCount = 0;
            mTotal = 0;
            m_scalingFactor = 1f;
        }

        /// <summary>
        /// Uses outbound bandwidth only when Direction is exactly "TRANSMIT"; any other value,
        /// including null, yields the inbound figure. Load normalizes Direction to one of those two
        /// words.
        /// </summary>
        public double Bandwidth
        {
            get
            {
                if (mDirection == "TRANSMIT")
                {
                    return mOutBandwidth;
                }
                else
                {
                    return mInBandwidth;
                }
            }
        }

        
        /// <summary>
        /// These start at the opposite extremes of double; within this class they are only read and
        /// written through RangeMin and RangeMax.
        /// </summary>
        private double mRangeMin = double.MaxValue;
        private double mRangeMax = double.MinValue;

        private string mName;
        private string mSubsetType;
        private Color mColor;
        private ELineType mLineStyle;
        private int mPointStyle;
        private string mField;
        private string mField2;
        private double mInBandwidth;
        private double mOutBandwidth;
        private string mDirection;

        /// <summary>
        /// Readings kept by the averaging types; only indexes below mCount are meaningful.
        /// </summary>
        private double[] mValues;
        private int mCount;
        /// <summary>
        /// Running minimum and maximum; after NewPeriod a value of -126000 means nothing has been
        /// recorded yet.
        /// </summary>
        private double mMin;
        private double mMax;
        private double mTotal;

        private double m_scalingFactor;


        /// <summary>
        /// Folds one row into the running state. The direction-specific bandwidth is picked first.
        /// The Field column is then read through NullToUnknown, so null or DBNull becomes -126000,
        /// and an empty-string cell also leaves value at -126000 because the guard skips the
        /// conversion. Field2 is read only when it is set and otherwise stays 0. Field must name a
        /// column of the row, SubsetType must be set, and an unrecognized type throws
        /// NotSupportedException.
        /// </summary>
        public void LoadFromDataReader(System.Data.DataRow row)
        {
            double value = -126000;
            double value2 = 0;
            double bandWidth;

            if (mDirection == "TRANSMIT")
                bandWidth = mOutBandwidth;
            else
                bandWidth = mInBandwidth;

            if (!System.String.IsNullOrEmpty(Convert.ToString(NullToUnknown(row[mField]))))
                value = Convert.ToDouble(NullToUnknown(row[mField]));

            if (!System.String.IsNullOrEmpty(mField2))
                value2 = Convert.ToDouble(NullToUnknown(row[mField2]));

            // The match ignores case. Every branch except the two V8 ones ignores readings equal
            // to -126000 or -126001.
            switch (mSubsetType.ToUpper())
            {
                case "AVG":
                    if (value != -126000 && value != -126001)
                    {
                        // GetUpperBound(0) is the length minus one, so the array grows one slot
                        // early: at mCount 99 of a 100-slot array, a 199-slot copy replaces it and
                        // the value is stored at index 99.
                        if (mCount >= mValues.GetUpperBound(0))
                        {
                            double[] grower = new double[mCount + 100];
                            mValues.CopyTo(grower, 0);
                            mValues = grower;
                        }
                        mValues[mCount] = value;
                        mCount++;
                    }
                    return;

                case "MIN":
                    if (value != -126000 && value != -126001)
                    {
                        // With mMin at -126000 after NewPeriod, this comparison fails for ordinary
                        // values and the next test seeds the minimum: readings 5 then 3 give 5,
                        // then 3.
                        if (mMin > value)
                            mMin = value;

                        if (mMin == -126000)
                            mMin = value;
                    }
                    return;

                case "MAX":
                    if (value != -126000 && value != -126001)
                    {
                        // mMax starts at -126000, so the first reading above that replaces it.
                        if (mMax < value)
                            mMax = value;
                    }
                    return;

                // The minimum comes from Field and the maximum from Field2, so this type expects a
                // comma-separated Field; Value reports the maximum and Value2 the minimum.
                case "MINMAX":
                    if (value != -126000 && value != -126001)
                    {
                        if (mMin > value)
                            mMin = value;

                        if (mMin == -126000)
                            mMin = value;
                    }
                    if (value2 != -126000 && value2 != -126001)
                    {
                        if (mMax < value2)
                            mMax = value2;
                    }
                    return;

                case "AVG%UTIL":
                    // Readings become percent of the chosen bandwidth: 25 against 100 stays 25,
                    // and 30 against 60 becomes 50. Rows are skipped while no positive bandwidth
                    // is set.
                    if (value != -126000 && value != -126001 && bandWidth > 0)
                    {
                        value = (value / bandWidth) * 100;

                        if (mCount >= mValues.GetUpperBound(0))
                        {
                            double[] grower = new double[mCount + 100];
                            mValues.CopyTo(grower, 0);
                            mValues = grower;
                        }
                        mValues[mCount] = value;
                        mCount++;
                    }
                    return;

                case "MIN%UTIL":
                    if (value != -126000 && value != -126001 && bandWidth > 0)
                    {
                        value = (value / bandWidth) * 100;

                        if (mMin > value)
                            mMin = value;

                        if (mMin == -126000)
                            mMin = value;
                    }
                    return;

                case "MAX%UTIL":
                    if (value != -126000 && value != -126001 && bandWidth > 0)
                    {
                        value = (value / bandWidth) * 100;

                        if (mMax < value)
                            mMax = value;
                    }
                    return;

                case "MINMAX%UTIL":
                    // Uses the same split as MINMAX, with both columns converted to percent of the
                    // same bandwidth.
                    if (value != -126000 && value != -126001 && bandWidth > 0)
                    {
                        value = (value / bandWidth) * 100;

                        if (mMin > value)
                            mMin = value;

                        if (mMin == -126000)
                            mMin = value;
                    }
                    if (value2 != -126000 && value2 != -126001 && bandWidth > 0)
                    {
                        value2 = (value2 / bandWidth) * 100;

                        if (mMax < value2)
                            mMax = value2;
                    }
                    return;

                // Sums every valid reading; Value and Value2 both return the scaled sum.
                case "TOTAL":
                    if (value != -126000 && value != -126001)
                    {
                       mTotal += value;
                    }
                    return;

                case "V8AVG":
                    // Reads the raw cell rather than the converted value, so -126000 and -126001
                    // are averaged like any other number; only null and DBNull cells are skipped.
                    if (row[mField] != null && !(row[mField] is DBNull))
                    {
                        if (mCount >= mValues.GetUpperBound(0))
                        {
                            double[] grower = new double[mCount + 100];
                            mValues.CopyTo(grower, 0);
                            mValues = grower;
                        }
                        mValues[mCount] = Convert.ToDouble(row[mField]);
                        mCount++;
                    }
                    return;
                case "V8MINMAX":
                    // Only a null cell is skipped here; DBNull arrives as -126000 through
                    // NullToUnknown. Value and Value2 have no case for V8MINMAX, so reading either
                    // one throws NotSupportedException for this type.
                    if (row[mField] != null)
                    {
                        if (mMin > value)
                            mMin = value;

                        if (mMin == -126000)
                            mMin = value;

                        if (mMax < value)
                        {
                            mMax = value;
                        }
                    }
                    return;

                default:
                    throw new NotSupportedException(string.Format("Can't find case for Subset Type={0}", this.mSubsetType));
            }
        }


        /// <summary>
        /// Returns the period's figure multiplied by ScalingFactor: the mean of the stored readings
        /// for the averaging types, the maximum for MAX and both MINMAX types, the minimum for MIN,
        /// and the sum for TOTAL. With no readings, the averaging types return -126000 unscaled.
        /// Readings 2, 4 and 6 with a factor of 10 give 40.
        /// </summary>
        public double Value
        {
            get
            {
                switch (mSubsetType.ToUpper())
                {
                    case "AVG":
                    case "AVG%UTIL":
                    case "V8AVG":
                        {
                            double temp = 0;
                            for (int x = 0; x < mCount; x++)
                                temp += mValues[x];
                            if (mCount > 0)
                                return temp / mCount * m_scalingFactor;
                            else
                                return -126000;
                        }
                    case "MINMAX":
                    case "MINMAX%UTIL":
                        {
                            return mMax * m_scalingFactor;
                        }
                    case "MIN":
                    case "MIN%UTIL":
                        {
                            return mMin * m_scalingFactor;
                        }
                    case "MAX":
                    case "MAX%UTIL":
                        {
                            return mMax * m_scalingFactor;
                        }
                    case "TOTAL":
                        {
                            return mTotal * m_scalingFactor;
                        }

                    default:
                        throw new NotSupportedException(string.Format("Can't find case for Subset Type={0}", this.mSubsetType));
                }
            }
        }

        /// <summary>
        /// Second figure for band charts. For the MINMAX types it is the minimum, and an exact zero
        /// is replaced by 0.0001 with no scaling applied. Other types match Value, except that
        /// V8AVG has no case here and throws.
        /// </summary>
        public double Value2
        {
            get
            {
                switch (mSubsetType.ToUpper())
                {
                    case "AVG":
                    case "AVG%UTIL":
                        {
                            double temp = 0;
                            for (int x = 0; x < mCount; x++)
                                temp += mValues[x];
                            if (mCount > 0)
                                return temp / mCount * m_scalingFactor;
                            else
                                return -126000;
                        }
                    case "MINMAX":
                    case "MINMAX%UTIL":
                        {
                            if (mMin == 0)
                                return 0.0001;
                            else
                                return mMin * m_scalingFactor;
                        }
                    case "MIN":
                    case "MIN%UTIL":
                        {
                            return mMin * m_scalingFactor;

                        }
                    case "MAX":
                    case "MAX%UTIL":
                        {
                            return mMax * m_scalingFactor;

                        }
                    case "TOTAL":
                        {
                            return mTotal * m_scalingFactor;
                        }

                    default:
                        throw new NotSupportedException(string.Format("Can't find case for Subset Type={0}", this.mSubsetType));
                }
            }
        }

        /// <summary>
        /// Stays null unless Load finds a StatusColorAssociationInfo element that Create accepts;
        /// LoadStatusValue dereferences it.
        /// </summary>
        internal StatusColorAssociationInfo StatusColorInfo { get; private set; }

        /// <summary>
        /// Status table for one subset: the name of the status column plus one color and label per
        /// status id. Create always includes an id -1 entry that serves as the fallback.
        /// </summary>
        internal class StatusColorAssociationInfo
        {
            public string StatusField { get; protected set; }
            public IList<StatusColorInfo> Info { get; protected set; }

            internal class StatusColorInfo
            {
                public int ID { get; set; }
                public Color Color { get; set; }
                public string Label { get; set; }
            }

            /// <summary>
            /// Looks up statusID and falls back to the id -1 entry, so for a table built by Create
            /// an unknown id still returns an entry.
            /// </summary>
            public StatusColorInfo GetStatus(int statusID)
            {
                StatusColorInfo ret = Info.FirstOrDefault(item => item.ID == statusID);
                if (ret == null)
                {
                    ret = Info.FirstOrDefault(item => item.ID == -1);
                }
                return ret;
            }

            /// <summary>
            /// Builds the table from the StatusField and Statuses child elements. It returns null
            /// when either one is missing or empty, or when no status child has a parseable Id.
            /// Duplicate ids after the first are skipped. A missing Color takes the shared status
            /// color, while an empty one parses to black through ParseColor. A missing or empty
            /// Label takes the shared short description.
            /// </summary>
            public static StatusColorAssociationInfo Create(System.Xml.XmlNode parent)
            {
                System.Xml.XmlNode xn = parent.SelectSingleNode("StatusField");
                if (xn == null || string.IsNullOrEmpty(xn.InnerText)) return null;
                System.Xml.XmlNode statuses = parent.SelectSingleNode("Statuses");
                if (statuses == null || statuses.ChildNodes.Count == 0) return null;

                List<StatusColorInfo> statusList = new List<StatusColorInfo>();

                foreach (System.Xml.XmlNode stsXml in statuses.ChildNodes)
                {
                    System.Xml.XmlNode xn2;

                    int statusID;
                    xn2 = stsXml.SelectSingleNode("Id");
                    if (xn2 != null && int.TryParse(xn2.InnerText, out statusID) && !statusList.Exists(item => item.ID == statusID))
                    {
                        StatusColorInfo nfo = new StatusColorInfo() { ID = statusID };

                        xn2 = stsXml.SelectSingleNode("Color");
                        if (xn2 == null)
                        {
                            nfo.Color = ValteMex.Shared.StatusInfo.GetStatus(statusID).ColorValue;
                        }
                        else
                        {
                            nfo.Color = ParseColor(xn2.InnerText);
                        }

                        xn2 = stsXml.SelectSingleNode("Label");
                        if (xn2 == null || string.IsNullOrEmpty(xn2.InnerText))
                        {
                            nfo.Label = ValteMex.Shared.StatusInfo.GetStatus(statusID).ShortDescription;
                        }
                        else
                        {
                            nfo.Label = xn2.InnerText;
                        }

                        statusList.Add(nfo);
                    }
                }

                if (statusList.Count == 0)
                {
                    return null;
                }


                // An Id -1 entry from the XML takes precedence over this default "Other" entry.
                if (!statusList.Exists(item => item.ID == -1))
                {
                    statusList.Add(new StatusColorInfo() { ID = -1, Color = ColorTranslator.FromHtml("#8080FF"), Label = "Other" });
                }
                return new StatusColorAssociationInfo() { StatusField = xn.InnerText, Info = statusList };
            }
        }

        /// <summary>
        /// Applies each child element in document order, so a repeated element overwrites the
        /// earlier one. An unrecognized element name throws NotSupportedException, and a
        /// non-numeric PointStyle makes Convert.ToInt32 throw; otherwise the method returns true.
        /// </summary>
        public bool Load(System.Xml.XmlNode Subset)
        {
            foreach (System.Xml.XmlNode node in Subset.ChildNodes)
            {
                switch (node.Name)
                {
                    case "Name":
                        mName = node.InnerText;
                        break;
                    case "Field":
                        // Case where there are two items for field that 
                        // we must split into two mFields for multi line charting
                        SetField(node.InnerText, true);
                        break;
                    case "Color":
                        mColor = ParseColor(node.InnerText);
                        break;
                    case "PointStyle":
                        mPointStyle = Convert.ToInt32(node.InnerText);
                        break;
                    case "Direction":
                        // Only IN and RECEIVE, in any case, map to RECEIVE; every other text,
                        // including empty text, means TRANSMIT.
                        if (node.InnerText.ToUpper() == "IN" || node.InnerText.ToUpper() == "RECEIVE")
                            mDirection = "RECEIVE";
                        else
                            mDirection = "TRANSMIT";
                        break;
                    case "LineStyle":
                        // Names are matched after upper-casing, so "dash dot" gives DASH_DOT.
                        // Unknown text falls back to THICK_SOLID, not THIN_SOLID.
                        switch (node.InnerText.ToUpper())
                        {
                            case "0":
                            case "THIN":
                            case "THINSOLID":
                            case "THIN SOLID":
                                mLineStyle = ELineType.THIN_SOLID;
                                break;
                            case "DASH":
                            case "DASHED":
                                mLineStyle = ELineType.DASH;
                                break;
                            case "DOT":
                            case "DOTTED":
                                mLineStyle = ELineType.DOT;
                                break;
                            case "DASHDOT":
                            case "DASH DOT":
                                mLineStyle = ELineType.DASH_DOT;
                                break;
                            case "DASHDOTDOT":
                            case "DASH DOT DOT":
                                mLineStyle = ELineType.DASH_DOTDOT;
                                break;
                            case "MEDIUM":
                            case "MEDIUMSOLID":
                            case "MEDIUM SOLID":
                                mLineStyle = ELineType.MEDIUM_SOLID;
                                break;
                            case "THICK":
                            case "THICKSOLID":
                            case "THICK SOLID":
                                mLineStyle = ELineType.THICK_SOLID;
                                break;
                            case "MEDIUMTHIN":
                            case "MEDIUMTHINSOLID":
                            case "MEDIUM THIN":
                            case "MEDIUM THIN SOLID":
                                mLineStyle = ELineType.MEDIUM_THIN_SOLID;
                                break;
                            case "MEDIUMTHICK":
                            case "MEDIUMTHICKSOLID":
                            case "MEDIUM THICK":
                            case "MEDIUM THICK SOLID":
                                mLineStyle = ELineType.MEDIUM_THICK_SOLID;
                                break;
                            case "EXTRATHICK":
                            case "EXTRATHICKSOLID":
                            case "EXTRA THICK":
                            case "EXTRA THICK SOLID":
                                mLineStyle = ELineType.EXTRA_THICK_SOLID;
                                break;
                            default:
                                mLineStyle = ELineType.THICK_SOLID;
                                break;

                        }
                        break;
                    case "SubsetType":
                        mSubsetType = node.InnerText;
                        break;
                    case "Units":
                        Units = node.InnerText;
                        break;
                    case "StatusColorAssociationInfo":
                        StatusColorInfo = StatusColorAssociationInfo.Create(node);
                        break;
                    default:
                        throw new NotSupportedException(string.Format("Can't find case for Subset={0}", node.Name));
                }
            }
            return true;
        }

        /// <summary>
        /// Merges the status of source row data into the accumulating row newRow, keeping whichever
        /// status has the lower Ranking. An empty target is first marked -1, and an empty source
        /// stops there. A target of -1 takes the source status outright; otherwise the source
        /// replaces it only when StatusInfo ranks it lower. StatusColorInfo must be set before
        /// calling this.
        /// </summary>
        public void LoadStatusValue(System.Data.DataRow newRow, System.Data.DataRow data)
        {
            string statusField = StatusColorInfo.StatusField;
            if (newRow[statusField] is DBNull)
            {
                newRow[statusField] = "-1";
            }
            if (data[statusField] is DBNull)
            {
                return;
            }

            int rowStatus = Convert.ToInt32(data[statusField]);
            int newRowStatus = Convert.ToInt32(newRow[statusField]);
            // Got to the end getting next sets of data
            //  - OR - 
            // No need to check the status rank if the new row has achieved the lowest it could
            if (rowStatus == newRowStatus || newRowStatus == 2)
            {
                return;
            }
            if (newRowStatus == -1)
            {
                // Fill in the status based on the step found on the row
                newRow[statusField] = rowStatus;
            }
            else
            {
                ValteMex.Shared.StatusInfo rowInfo = ValteMex.Shared.StatusInfo.GetStatus(rowStatus);
                ValteMex.Shared.StatusInfo newRowInfo = ValteMex.Shared.StatusInfo.GetStatus(newRowStatus);
                if (rowInfo.Ranking < newRowInfo.Ranking)
                {
                    newRow[statusField] = rowStatus;
                }
            }
        }

        /// <summary>
        /// Returns true without reading the node or changing any state.
        /// </summary>
        public bool Sync(System.Xml.XmlNode Subset)
        {
            return true;
        }

        /// <summary>
        /// Maps null and DBNull to a boxed int -126000, the marker that LoadFromDataReader tests
        /// for; any other value is returned unchanged.
        /// </summary>
        public object NullToUnknown(object V)
        {
            if (V == null || V == DBNull.Value)
                return -126000;
            else
                return V;
        }

        /// <summary>
        /// Accepts hex text such as "&amp;H0000FF" by removing every &amp; and uppercase H before a
        /// hex parse. The number is read as a Win32 color with red in the low byte, so that example
        /// is pure red. Text that still fails to parse leaves 0, which gives black.
        /// </summary>
        private static Color ParseColor(string value)
        {
            int nColor = 0;
            int.TryParse(value.Replace("&", String.Empty).Replace("H", String.Empty), System.Globalization.NumberStyles.HexNumber,null,out nColor);
            Color color = System.Drawing.ColorTranslator.FromWin32(nColor);
            return color;
        }
    }
}
