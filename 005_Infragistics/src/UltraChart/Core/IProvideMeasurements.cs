/*
 * Declares geometry helpers that turn data into screen positions. They scale a value from a data
 * range to two points along one axis or across a plane, in whole or fractional pixels. They also
 * convert angles around a centre, spread items across a width, place dates on a width and blend
 * two colours by value.
 */
using System;
using System.Drawing;

namespace Infragistics.UltraChart.Core
{
	/// <summary>
	/// Summary description for IProvideMeasurements.
	/// </summary>
	public interface IProvideMeasurements
	{
		Point DataToPointPlane(double DataHorzMin, double DataHorzMax,
			double DataVertMin, double DataVertMax,
			Point leftTop, Point bottomRight, double d_h, double d_v);
		Point DataToPointVertical(double DataMin, double DataMax,
			Point p1, Point p2, double d_i);
		Point DataToPointHorizontal(double DataMin, double DataMax,
			Point p1, Point p2, double d_i);

		PointF DataToPointPlaneF(double DataHorzMin, double DataHorzMax,
			double DataVertMin, double DataVertMax,
			Point leftTop, Point bottomRight, double d_h, double d_v);
		PointF DataToPointVerticalF(double DataMin, double DataMax,
			PointF p1, PointF p2, double d_i);
		PointF DataToPointHorizontalF(double DataMin, double DataMax,
			PointF p1, PointF p2, double d_i);

		double DataToDouble(double DataMin, double DataMax,
			double p1, double p2, double d_i);
		Point angularToCartesian(Point center, double radius, double theta);
		Point angularToCartesianReverse(Point center, double radius, double theta);
		double DataToAngle(double DataMin, double DataMax,
			double thetaMin, double thetaMax, double d_i);

		/// <summary>
		/// The three spacing members take the same item count, inSetCount, two spacing values and
		/// total width; the first two also take item_i, the index to place.
		/// </summary>
		int SetDataItem(int itemCount, int inSetCount,
			int interSeriesSpacing, int interBarSpacing,
			int totalWidth, int item_i);
		int SetDataSet(int itemCount, int inSetCount,
			int interSeriesSpacing, int interBarSpacing,
			int totalWidth, int item_i);
		double SetDataItemWidth(int itemCount, int inSetCount,
			int interSeriesSpacing, int interBarSpacing,
			int totalWidth);

		float DateDataDate(DateTime startDate, DateTime endDate, float totalWidth, DateTime d_i);

		Color Data2Color(Color startColor, Color endColor,
			double DataMax, double DataMin, double val);
	}
}
