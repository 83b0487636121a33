using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Web.DAL;



namespace ValteMex.Orion.Web.Charting
{
	/// <summary>
	/// This class is used to extrapolate data to predict behavior (future) based on calculated coefficients.
	/// </summary>
	public class Trender
	{
		/// <summary>
		/// Highest polynomial order tried; GetTrendLine falls back to lower orders when fitting
		/// fails.
		/// </summary>
		private const int Order = 1;

		/// <summary>Divisor for ticks to minutes translation</summary>
		private const long divisor = 10 * 1000 * 1000 * 60;

		/// <summary>
		/// Calculates the polynomial value for the given point
		/// </summary>
		/// <param name="x">calculated value</param>
		/// <param name="coefficients">list of coefficient</param>
		/// <returns>predicted value</returns>
		protected static double CalculatePolinomialValue(double x, List<double> coefficients)
		{
			if (coefficients == null)
				throw new ArgumentNullException("coefficients");

			// Horner-free evaluation: coefficients run from the constant term up, e.g. [2, 3] at
			// x=4 gives 2 + 3*4 = 14.
			double Y = 0.0;
			double Xi = 1.0;

			foreach (var coefficient in coefficients)
			{
				double Ai = (double) coefficient;

				Y += Ai*Xi;
				Xi *= x;
			}

			return Y;
		}

		/// <summary>
		/// Converts dates to minutes from the first point so the fit works on small numbers;
		/// returns the first point's absolute minute count for the way back.
		/// </summary>
		protected static double TranslateDatePointToPoint(List<DatePoint> datePoint, List<TrendPoint> data)
		{
			if (datePoint == null)
				throw new ArgumentNullException("datePoint");
			
			int dataLength = datePoint.Count;
			if (dataLength == 0)
				throw new ArgumentOutOfRangeException("dataLength");

			// Convert 'date' to approximation
			DateTime startTime = datePoint[0].Date;

			// Integer division drops seconds, so points inside the same minute share an X value.
			double firstTicks = startTime.Ticks/divisor;
			data.Add(new TrendPoint(0, datePoint[0].Value));

			for (int i = 1; i < dataLength; i++)
			{
				double current_ticks = datePoint[i].Date.Ticks/divisor - firstTicks;

				data.Add(new TrendPoint(current_ticks, datePoint[i].Value));
			}

			return firstTicks;
		}

		/// <summary>
		/// Calculates predicted data values for given time interval.
		/// </summary>
		/// <param name="datePoint">Data set used to create polynomial.</param>
		/// <param name="period">Period in minutes for discretization of data set.</param>
		/// <param name="minutesForward">Number of minutes of the future to extrapolate to.</param>
		/// <param name="minutesBackward">Number of minutes of the past to extrapolate to.</param>
		/// <returns>Predicted data set based on discretized data set.</returns>
		public static IList<DatePoint> GetTrendLine(List<DatePoint> datePoint, int period, int minutesForward, int minutesBackward)
		{
			if (datePoint == null)
				throw new ArgumentNullException("datePoint");
		
			int dataLength = datePoint.Count;
			if (dataLength == 0)
				throw new ArgumentOutOfRangeException("datePoint.Length");

			// A period of 0 passes this check but makes the step count below divide by zero.
			if (period < 0)
				throw new ArgumentException("period");

			if (minutesForward < 0)
				throw new ArgumentException("daysForward");

			// Convert values

			List<TrendPoint> data = new List<TrendPoint>();
			double firstTicks = TranslateDatePointToPoint(datePoint, data);

			var b = new Approximator();
			List<double> coefficients;
			// Tries order 1, then 0 (a flat line) when the approximator returns null.
			for (int order = Order; order >= 0; order--)
			{
				coefficients = b.GetCoefficientsOfPolynom(order, data);

				if (coefficients != null)
				{
					// discretize trend lines
					double from = data[0].X - minutesBackward;
					// The line spans from minutesBackward before the first point to minutesForward
					// past the last, plus one minute, e.g. X 0..60 with 10/5 and period 15 gives
					// from -5, to 76, 6 steps.
					double to = data[dataLength - 1].X + minutesForward + 1;
					int stepCount = Convert.ToInt32( Math.Floor((to-from)/period))+1;

					List<DatePoint> trendLine = new List<DatePoint>();

					for (double counter = from, i = 0; i < stepCount; i++)
					{
					    DateTime date = new DateTime();
						// Minutes are turned back into absolute ticks from DateTime's zero point.
						date = date.AddTicks(Convert.ToInt64((counter + firstTicks) * divisor));

						double value = CalculatePolinomialValue(counter, coefficients);

						trendLine.Add(new DatePoint(date, value));

						counter += period;
					}
					
					return trendLine;
				}
			}
			throw new ArgumentException("it is impossible");
		}


		public static IList<DatePoint> CreateTrendLineArray(IList<DateTime> dates, IList<double> valueToBuildTrend, int period, int minutesForward, int minutesBackward)
		{
			// Returns null, not an empty list, when there is no data; values are indexed by date
			// position, so there must be at least as many values as dates.
			if (dates.Count == 0 || valueToBuildTrend.Count == 0)
				return null;

			List<DatePoint> selectedValues = new List<DatePoint>();

			int dateCounter = 0;
			foreach (var t in dates)
			{
				selectedValues.Add(new DatePoint(t, valueToBuildTrend[dateCounter]));

				dateCounter++;
			}

			return GetTrendLine(selectedValues, period, minutesForward, minutesBackward);
		}

		/// <summary>
		/// Sums values into buckets of period minutes from start; dates must be sorted ascending,
		/// since the walk never goes back.
		/// </summary>
		public static GraphPoints SumarizeDataForAnotherTimePeriod(List<DateTime> dates, List<double> values, int period, DateTime start, DateTime end)
		{
			GraphPoints dp = new GraphPoints
			{
				dates = new List<DateTime>(),
				values = new List<double>()
			};

			if (dates.Count == 0)
				return dp;

			TimeSpan ts = end - start;
			int minutes = (int)ts.TotalMinutes;

			int timePeriods = minutes/period;
			int counter = 0;

			for (int i = 0; i < timePeriods; i++)
			{
				DateTime currentDate = start.AddMinutes(i*period);

				double sumCurrent = 0;

				// The half-minute allowance lets a point up to 30 seconds early still fall into
				// the current bucket.
				while (counter <= dates.Count - 1 && (dates[counter] - currentDate).TotalMinutes + 0.5 < period)
				{
					sumCurrent += values[counter];
					counter++;
				}

				// Buckets whose sum is zero or negative are left out of the result.
				if (sumCurrent > 0)
				{
					dp.dates.Add(currentDate);
					dp.values.Add(sumCurrent);
				}
			}

			return dp;
		}
	}
}
