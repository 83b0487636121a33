/*
 * Declares how a chart colour source answers for each data point. Given a row, column and value,
 * it supplies outline and fill colours, a fill pattern and a paint element, drawing on a settable
 * palette, a data model and an alpha value.
 */
using System;
using System.Drawing;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Data;

namespace Infragistics.UltraChart.Core.ColorModel
{
	/// <summary>
	/// Summary description for IColorModel.
	/// </summary>
	public interface IColorModel
	{
		Color getOutlineColor(int row, int column, double datavalue);
		Color getFillColor(int row, int column, double dataValue);
		int getFillPattern(int row, int column, Double dataValue);
		byte GetAlpha();
		void ResetColorModel();
		void SetData(IChartData dataModel);
		IChartData GetData();
		void SetPalette(System.Drawing.Color[] palette);
		System.Drawing.Color[] GetPalette();
		PaintElement GetPE(int row, int column, double dataValue); 
	}
}
