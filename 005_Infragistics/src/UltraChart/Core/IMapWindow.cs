namespace Infragistics.UltraChart.Core
{
	public interface IMapWindow
	{
		/// <summary>
		/// Maps user's values to pixel(s).
		/// </summary>
		double Map(object d_i);
		/// <summary>
		/// Converts a pixel position back to a data value, the reverse of Map.
		/// </summary>
		object MapInverse(double m_i);
		/// <summary>
		/// Whether a data value falls inside the current mapped window.
		/// </summary>
		bool ItemVisible(object d_i);
		double MapMinimum{get;set;}
		double MapMaximum{get;set;}
		double MapRange{get;}

	}
}
