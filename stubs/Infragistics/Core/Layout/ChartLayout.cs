// Stand-in for the chart library's layout of chart bands (third-party chart library, not available).
using System;
using System.Drawing;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Core.Layout
{
	/// <summary>
	/// Cuts bands (titles, legend, axes) off the sides of the room left for the plot.
	/// </summary>
	public static class ChartLayout
	{
		/// <summary>Takes a band of <paramref name="size"/> pixels off one side of <paramref name="room"/> and returns it.</summary>
		public static Rectangle TakeSide(ref Rectangle room, SpatialElementType side, int size)
		{
			size = Math.Max(0, Math.Min(size, side == SpatialElementType.Left || side == SpatialElementType.Right ? room.Width : room.Height));
			Rectangle band;
			switch (side)
			{
				case SpatialElementType.Top:
					band = new Rectangle(room.X, room.Y, room.Width, size);
					room = new Rectangle(room.X, room.Y + size, room.Width, room.Height - size);
					break;
				case SpatialElementType.Bottom:
					band = new Rectangle(room.X, room.Bottom - size, room.Width, size);
					room = new Rectangle(room.X, room.Y, room.Width, room.Height - size);
					break;
				case SpatialElementType.Left:
					band = new Rectangle(room.X, room.Y, size, room.Height);
					room = new Rectangle(room.X + size, room.Y, room.Width - size, room.Height);
					break;
				default:
					band = new Rectangle(room.Right - size, room.Y, size, room.Height);
					room = new Rectangle(room.X, room.Y, room.Width - size, room.Height);
					break;
			}
			return band;
		}
	}
}
