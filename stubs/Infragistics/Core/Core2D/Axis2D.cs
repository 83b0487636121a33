// Stand-in for the chart library's 2D axis mapping (third-party chart library, not available).
using System;
using System.Collections.Generic;

namespace Infragistics.UltraChart.Core.Core2D
{
	/// <summary>
	/// Maps the values of an axis range onto pixels and picks round tick values.
	/// </summary>
	public class Axis2D
	{
		private readonly double _min;
		private readonly double _max;
		private readonly float _from;
		private readonly float _to;

		/// <summary>Maps <paramref name="min"/>..<paramref name="max"/> onto the pixels <paramref name="from"/>..<paramref name="to"/>.</summary>
		public Axis2D(double min, double max, float from, float to)
		{
			if (max <= min)
				max = min + 1;
			_min = min;
			_max = max;
			_from = from;
			_to = to;
		}

		public double Minimum { get { return _min; } }
		public double Maximum { get { return _max; } }

		public float Map(double value)
		{
			return (float)(_from + (value - _min) / (_max - _min) * (_to - _from));
		}

		/// <summary>Round values inside the range, about <paramref name="count"/> of them.</summary>
		public List<double> Ticks(int count)
		{
			double step = NiceStep((_max - _min) / Math.Max(1, count));
			List<double> ticks = new List<double>();
			for (double tick = Math.Ceiling(_min / step) * step; tick <= _max + step * 1e-9; tick += step)
				ticks.Add(Math.Abs(tick) < step * 1e-9 ? 0 : tick);
			return ticks;
		}

		/// <summary>Widens a range to round values; a flat range gets room around it.</summary>
		public static void Round(ref double min, ref double max)
		{
			if (max <= min)
			{
				double pad = min == 0 ? 1 : Math.Abs(min) * 0.1;
				min -= pad;
				max += pad;
			}
			double step = NiceStep((max - min) / 5);
			min = Math.Floor(min / step) * step;
			max = Math.Ceiling(max / step) * step;
		}

		private static double NiceStep(double raw)
		{
			double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
			double fraction = raw / magnitude;
			return (fraction <= 1 ? 1 : fraction <= 2 ? 2 : fraction <= 5 ? 5 : 10) * magnitude;
		}
	}
}
