// Stand-in for the chart library interface IChartComponent (third-party chart library, not available).
using System;
using System.Drawing;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources
{
	/// <summary>
	/// The chart control as its appearances and layers see it.
	/// </summary>
	public interface IChartComponent
	{
		ChartType ChartType { get; }
		void Invalidate(CacheLevel cacheLevel);
		ChartAppearance GetChartAppearance(ChartAppearanceTypes appearanceType);
		object GetProperty(string propName);
		object SetProperty(string propName, object newValue);
		void OnAppearanceChanged();
		void ResetDemoData();
		void ResizeAll();
		void Subscribe(string evtName, EventHandler handler);
		object GetComponentInfo();
		ChartDataEventArgs GetChartInfoFromPoint(Point point);
		void OnFillSceneGraph(FillSceneGraphEventArgs e);
		void OnUpdated();
	}
}
