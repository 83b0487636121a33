/*
 * Groups a web chart's accessibility settings into three child objects for chart items, the chart
 * image and miscellaneous items. Each child is created with the instance, so a getter never starts
 * out null. Each per-child ShouldSerialize and Reset method forwards to that child, and the
 * whole-object ShouldSerialize and Reset combine all three. Because the chart image type derives
 * from the chart items type, its checks and resets also cover the title, long description and
 * alternate text it inherits.
 */
using Infragistics.UltraChart.Resources.Appearance;
using System.ComponentModel;
using System.Web.UI;

namespace Infragistics.UltraChart.Resources.Appearance
{
	public class Section508WebAppearance : ChartAppearance
	{
		private Section508ChartItems _ChartItems = new Section508ChartItems();
		private Section508ChartImage _ChartImage = new Section508ChartImage();
		private Section508ChartMisc _chartMisc = new Section508ChartMisc();

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[LocalizedDescription("Web_SR_1048")]
		public Section508ChartItems ChartItems { get { return _ChartItems; } set { _ChartItems = value; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeChartItems()
		{
			// True as soon as any of the child's strings is non-empty, so the designer writes the
			// child as an inner property only when it holds a setting.
			return _ChartItems.ShouldSerialize();
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetChartItems()
		{
			// Clears the child's strings in place; the same child instance is kept rather than
			// replaced.
			ChartItems.Reset();
		}
	
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[LocalizedDescription("Web_SR_1049")]
		public Section508ChartImage ChartImage { get { return _ChartImage; } set { _ChartImage = value; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeChartImage()
		{
			return _ChartImage.ShouldSerialize();
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetChartImage()
		{
			// The image's reset first runs its inherited item reset, then clears its own link, alt
			// and scroll image strings.
			ChartImage.Reset();
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[LocalizedDescription("Web_SR_1050")]
		public Section508ChartMisc ChartMisc { get { return _chartMisc; } set { _chartMisc = value; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeChartMisc()
		{
			return ChartMisc.ShouldSerialize();
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetChartMisc()
		{
			ChartMisc.Reset();
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerialize()
		{					
			// Short-circuits: once one child reports a value, the remaining children are not
			// asked.
			return _ChartImage.ShouldSerialize() || _ChartItems.ShouldSerialize()  || ChartMisc.ShouldSerialize();
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Reset()
		{
			_ChartImage.Reset();
			_ChartItems.Reset();
			ChartMisc.Reset();
		}
		
		public override string ToString()
		{	
			return "Assistive Properties";
		}
					
		public Section508WebAppearance() : base()
		{
		}
	}
}
