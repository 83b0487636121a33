/*
 * Holds the client-side script text a web chart attaches to its mouse, drill-down, tooltip,
 * crosshair and scroll events. Each hook is a string property backed by a private field, and its
 * setter turns null into an empty string. A matching ShouldSerialize and Reset pair lets the
 * designer persist only non-empty hooks and clear them. The whole-object ShouldSerialize and Reset
 * combine all ten pairs.
 */
using System;
using System.ComponentModel;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Resources;
using Infragistics.WebUI.Design;

namespace Infragistics.WebUI.UltraWebChart
{
	/// <summary>
	/// Summary description for WebEventAppearance.
	/// </summary>
	public class WebEventAppearance: ChartAppearance
	{
		/// <summary>
		/// Assembly-qualified name of the script editor, passed as a string to every Editor
		/// attribute below, so this assembly needs no compile-time reference to that type.
		/// </summary>
		const string ClientSideEventEditor = "Infragistics.WebUI.Design.ClientSideEventEditor, Infragistics.WebUI.Design.v8.2, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";

		#region Member Variables

		/// <summary>
		/// There is one field per hook. Each starts empty and is only assigned by its setter, which
		/// maps null to empty, or by its Reset method. So none is ever null, and the Length checks
		/// below never throw.
		/// </summary>
		private string OverListener = "", 
			OutListener = "",
			ClickListener = "",
			DrilledDownListener = "",
			CrosshairMoveListener = "",
			HideCrosshairListener = "",
			ShowCrosshairListener = "",
			HideTooltipListener = "",
			ShowTooltipListener = "",
			ChartScrollListener = "";
		#endregion

		#region Ctors

		public WebEventAppearance()
		{
		}

		#endregion

		#region Client-side Implementations		

		/// <summary>
		/// The three mouse hooks share one eight-name argument list and the editor named above.
		/// DefaultValue("") matches the field's starting value.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[LocalizedDescription("SR_147")]
		[ClientSideEventArguments("this_ref, row, column, value, row_label, column_label, evt_type, layer_id")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		public string ClientOnMouseOver
		{
			get { return this.OverListener; }
			set
			{
				// Null is stored as empty to keep the field non-null, so assigning null reads back
				// as "".
				if (value == null) value = "";
				this.OverListener = value;
			}
		}

		/// <summary>
		/// The designer finds this by name and writes the property only when it returns true, which
		/// here means any non-empty script.
		/// </summary>
		protected bool ShouldSerializeClientOnMouseOver()
		{
			return this.OverListener.Length > 0;
		}

		/// <summary>
		/// The designer also finds this by name to restore the default. It writes the field
		/// directly rather than through the setter, and "" already keeps the field non-null.
		/// </summary>
		public void ResetClientOnMouseOver()
		{
			this.OverListener = "";
		}

		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[LocalizedDescription("SR_147")]
		[ClientSideEventArguments("this_ref, row, column, value, row_label, column_label, evt_type, layer_id")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		public string ClientOnMouseOut
		{
			get { return this.OutListener;}
			set
			{
				if (value == null) value = "";
				this.OutListener = value;
			}
		}

		protected bool ShouldSerializeClientOnMouseOut()
		{
			return this.OutListener.Length > 0;
		}

		public void ResetClientOnMouseOut()
		{
			this.OutListener = "";
		}

		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[LocalizedDescription("SR_147")]
		[ClientSideEventArguments("this_ref, row, column, value, row_label, column_label, evt_type, layer_id")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		public string ClientOnMouseClick
		{
			get { return this.ClickListener;}
			set
			{
				if (value == null) value = "";
				this.ClickListener = value;
			}
		}

		protected bool ShouldSerializeClientOnMouseClick()
		{
			return this.ClickListener.Length > 0;
		}

		public void ResetClientOnMouseClick()
		{
			this.ClickListener = "";
		}

		/// <summary>
		/// Browsable(false) and EditorBrowsable(Never) hide this hook from the property grid and
		/// code completion. Its ShouldSerialize and Reset pair still take part in the whole-object
		/// checks below.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[LocalizedDescription("SR_147")]
		[ClientSideEventArguments("this_ref, row, column, value, row_label, column_label, evt_type, layer_id")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public string ClientOnDrilledDown
		{
			get { return this.DrilledDownListener; }
			set
			{
				if (value == null) value = "";
				this.DrilledDownListener = value;
			}
		}

		protected bool ShouldSerializeClientOnDrilledDown()
		{
			return this.DrilledDownListener.Length > 0;
		}

		public void ResetClientOnDrilledDown()
		{
			this.DrilledDownListener = "";
		}

		public override string ToString()
		{
			// Builds a summary from the over, out and click hooks only; the other seven never
			// appear. For example, an over script "f()" and a click script "g()" give "OVER(f())
			// CLICK(g()) ", with a trailing space.
			String TostringValue = "";
			TostringValue += OverListener.Length > 0 ? "OVER(" + OverListener + ") " : "" ;
			TostringValue += OutListener.Length > 0 ? "OUT(" + OutListener + ") " : "";
			TostringValue += ClickListener.Length > 0 ? "CLICK(" + ClickListener + ") " : "";

			// When all three of those are empty, the summary falls back to the localized resource
			// string Web_SR_3, even if other hooks hold script.
			if (TostringValue.Length < 1)
				TostringValue += Infragistics.UltraChart.Resources.SR.GetString("Web_SR_3");

			return TostringValue;
		}

		/// <summary>
		/// Every client-side hook is part of this check, so a value set in any of them
		/// makes this return true.
		/// </summary>
		public bool ShouldSerialize()
		{
			// Stops at the first non-empty hook. The order of checks has no effect on the result,
			// since each check reads only its own field.
			return ShouldSerializeClientOnMouseClick() || 
				ShouldSerializeClientOnMouseOut() || 
				ShouldSerializeClientOnMouseOver() ||
				ShouldSerializeClientOnChartScroll() ||
				ShouldSerializeClientOnCrosshairMove() ||
				ShouldSerializeClientOnDrilledDown() ||
				ShouldSerializeClientOnHideCrosshair() ||
				ShouldSerializeClientOnHideTooltip() ||
				ShouldSerializeClientOnShowCrosshair() ||
				ShouldSerializeClientOnShowTooltip();
		}

		/// <summary>
		/// The two tooltip hooks declare a two-name argument list, unlike the mouse hooks; the
		/// editor and null handling are the same.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[ClientSideEventArguments("text, tooltip_ref")]
		[LocalizedDescription("SR_147")]
		public string ClientOnShowTooltip
		{
			get { return this.ShowTooltipListener; }
			set
			{
				if (value == null) value = "";
				this.ShowTooltipListener = value;
			}
		}
		protected bool ShouldSerializeClientOnShowTooltip()
		{
			return this.ShowTooltipListener.Length > 0;
		}

		public void ResetClientOnShowTooltip()
		{
			this.ShowTooltipListener = "";
		}

		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[ClientSideEventArguments("text, tooltip_ref")]
		[LocalizedDescription("SR_147")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		public string ClientOnHideTooltip
		{
			get { return this.HideTooltipListener; }
			set
			{
				if (value == null) value = "";
				this.HideTooltipListener = value;
			}
		}

		protected bool ShouldSerializeClientOnHideTooltip()
		{
			return this.HideTooltipListener.Length > 0;
		}

		public void ResetClientOnHideTooltip()
		{
			this.HideTooltipListener = "";
		}

		/// <summary>
		/// The three crosshair hooks (show, hide and move) share a two-name argument list.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[ClientSideEventArguments("x, y")]
		[LocalizedDescription("SR_147")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		public string ClientOnShowCrosshair
		{
			get { return this.ShowCrosshairListener; }
			set
			{
				if (value == null) value = "";
				this.ShowCrosshairListener = value;
			}
		}

		protected bool ShouldSerializeClientOnShowCrosshair()
		{
			return this.ShowCrosshairListener.Length > 0;
		}

		public void ResetClientOnShowCrosshair()
		{
			this.ShowCrosshairListener = "";
		}

		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[ClientSideEventArguments("x, y")]
		[LocalizedDescription("SR_147")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		public string ClientOnHideCrosshair
		{
			get { return this.HideCrosshairListener; }
			set
			{
				if (value == null) value = "";
				this.HideCrosshairListener = value;
			}
		}

		protected bool ShouldSerializeClientOnHideCrosshair()
		{
			return this.HideCrosshairListener.Length > 0;
		}

		public void ResetClientOnHideCrosshair()
		{
			this.HideCrosshairListener = "";
		}

		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[ClientSideEventArguments("x, y")]
		[LocalizedDescription("SR_147")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		public string ClientOnCrosshairMove
		{
			get { return this.CrosshairMoveListener; }
			set
			{
				if (value == null) value = "";
				this.CrosshairMoveListener = value;
			}
		}

		protected bool ShouldSerializeClientOnCrosshairMove()
		{
			return this.CrosshairMoveListener.Length > 0;
		}

		public void ResetClientOnCrosshairMove()
		{
			this.CrosshairMoveListener = "";
		}

		/// <summary>
		/// The scroll hook declares a single argument.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[ClientSideEventArguments("oIGScrollBar")]
		[LocalizedDescription("SR_147")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		public string ClientOnChartScroll
		{
			get { return this.ChartScrollListener; }
			set
			{
				if (value == null) value = "";
				this.ChartScrollListener = value;
			}
		}

		protected bool ShouldSerializeClientOnChartScroll()
		{
			return this.ChartScrollListener.Length > 0;
		}

		public void ResetClientOnChartScroll()
		{
			this.ChartScrollListener = "";
		}

		#endregion

		/// <summary>
		/// Clears every hook to empty, after which ShouldSerialize returns false. Each call touches
		/// only its own field, so the order of calls makes no difference.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Reset()
		{
			ResetClientOnChartScroll();
			ResetClientOnCrosshairMove();
			ResetClientOnDrilledDown();
			ResetClientOnHideCrosshair();
			ResetClientOnHideTooltip();
			ResetClientOnMouseClick();
			ResetClientOnMouseOut();
			ResetClientOnMouseOver();
			ResetClientOnShowCrosshair();
			ResetClientOnShowTooltip();
		}
	}
}
