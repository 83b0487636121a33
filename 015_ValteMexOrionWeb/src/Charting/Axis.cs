/*
 * Holds the display settings for one chart axis (label, scale bounds, manual-scale mode, colour
 * and label format) and fills them from the child elements of an XML node. Load reads each child
 * by element name, and any name it does not know throws NotSupportedException, so the node may
 * contain only the listed elements. Sync ignores its node and returns true.
 */
using System;
using System.Globalization;
using System.Security.Permissions;
using System.Web;
using System.Xml;
using System.Drawing;

namespace ValteMex.Orion.Web.Charting
{
	public class Axis
	{
		private string mAxisName;
		private string mLabel;
		private EManualScaleControl mManualScale;
		private double mMax;
		private double mMin;
		private string mAutoScale;
		private Color mColor;
		private string mFormat;

		public string AxisName
		{
			get { return mAxisName; }
			set { mAxisName = value; }
		}

		public string AutoScale
		{
			get { return mAutoScale; }
			set { mAutoScale = value; }
		}
		public string Label
		{
			get { return mLabel; }
			set { mLabel = value; }
		}
		public EManualScaleControl ManualScale
		{
			get { return mManualScale; }
			set { mManualScale = value; }
		}
		public double Max
		{
			get { return mMax; }
			set { mMax = value; }
		}
		public double Min
		{
			get { return mMin; }
			set { mMin = value; }
		}
		public Color Color
		{
			get { return mColor; }
			set { mColor = value; }
		}

		public string LabelFormat
		{
			get { return mFormat; }
			set { mFormat = value; }
		}

		public bool Load(XmlNode Subset)
		{
			foreach (XmlNode node in Subset.ChildNodes)
			{
				switch (node.Name)
				{
					case "Label":
						mLabel = node.InnerText;
						break;
					case "ScaleMax":
                        if (!string.IsNullOrEmpty(node.InnerText))
                        {
                            mMax = Convert.ToDouble(node.InnerText);
                        }
                        else
                        {
                            mMax = 100;
                        }
						break;
					case "AxisColor":
						// Strips "&" and upper-case "H", so "&H0000FF" becomes "0000FF". FromWin32
						// reads the number as 0x00BBGGRR, so 0xFF gives red. If the hex parse
						// fails, nColorCode stays 0 and the colour is black.
						string Hex = node.InnerText.Replace("&", string.Empty).Replace("H", "");
						int nColorCode = 0;
						Int32.TryParse(Hex, System.Globalization.NumberStyles.HexNumber, null, out nColorCode);
						mColor = ColorTranslator.FromWin32(nColorCode);
						break;
					case "ScaleMin":
                        if (!string.IsNullOrEmpty(node.InnerText))
                        {
                            mMin = Convert.ToDouble(node.InnerText);
                        }
                        else
                        {
                            mMin = 0;
                        }
						break;
					case "AutoScale":
						mAutoScale = node.InnerText;
						break;
					case "Format":
						mFormat = node.InnerText;
						break;
					case "ManualScale":          
                        // The comparison ignores case through ToUpper. "BOTH" maps to MINMAX, and
                        // any other text, including empty text, gives NONE.
                        switch (node.InnerText.ToUpper())
						{
							case "MIN":
								mManualScale = EManualScaleControl.MIN;
								break;
							case "MAX":
								mManualScale = EManualScaleControl.MAX;
								break;
							case "BOTH":
								mManualScale = EManualScaleControl.MINMAX;
								break;
							default:
								mManualScale = EManualScaleControl.NONE;
								break;
						}
						break;
					default:
						throw new NotSupportedException(string.Format("Can't find case for 'Subset's property'={0}", node.Name));
				}
			}
			return true;
		}

		public bool Sync(XmlNode Subset)
		{
			return true;
		}

	}
}
