// Stand-in for the chart library base class ChartAppearance (third-party chart library, not available).
using System;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Base of every settings object of a chart; tells the chart when a setting changes.
	/// </summary>
	public abstract class ChartAppearance
	{
		private IChartComponent _chartComponent;
		private bool _dirty;

		protected ChartAppearance()
		{
		}

		protected ChartAppearance(IChartComponent component)
		{
			_chartComponent = component;
		}

		public IChartComponent ChartComponent
		{
			get { return _chartComponent; }
			set { _chartComponent = value; }
		}

		public virtual void SetComponent(IChartComponent component)
		{
			_chartComponent = component;
		}

		/// <summary>Marks the settings changed (or not) since they were made.</summary>
		public void SetDirty(bool dirty)
		{
			_dirty = dirty;
		}

		/// <summary>True when a setting was changed, so a designer writes it out.</summary>
		public virtual bool ShouldSerialize()
		{
			return _dirty;
		}

		public virtual void Reset()
		{
			_dirty = false;
		}

		/// <summary>Records a change and asks the chart to draw its layers again.</summary>
		protected void UpdateAll(bool resize, bool invalidate)
		{
			_dirty = true;
			if (_chartComponent == null)
				return;
			if (resize)
				_chartComponent.ResizeAll();
			if (invalidate)
				_chartComponent.Invalidate(CacheLevel.LayerLevelCache);
		}

		protected static void ValidatePropertyInt(string name, int value, int min, int max)
		{
			if (value < min || value > max)
				throw new ArgumentOutOfRangeException(name, value, name + " must lie between " + min + " and " + max + ".");
		}
	}
}
