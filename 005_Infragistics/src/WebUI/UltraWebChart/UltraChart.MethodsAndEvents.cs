using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Xml;
using System.Runtime.CompilerServices;
using System.Web.UI;
using System.Web.UI.WebControls;

using Infragistics.WebUI.Shared;
using Infragistics.WebUI.Design;
using Infragistics.WebUI.Util.Serialization;

using Infragistics.UltraChart.Core;
using Infragistics.UltraChart.Core.Layers;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.UltraChart.Shared.Exceptions;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Render;

namespace Infragistics.WebUI.UltraWebChart
{
	/// <summary>
	/// UltraChart Web Server Control
	/// </summary>
	public partial class UltraChart : DataBoundControl, IChartComponent, IPostBackEventHandler, IGetClientSideEvents, IProvideDesignTimeHtml, ISupportPresetSerialization, IUltraLicensedComponent
	{
		#region Public Methods

		#region Image Generation
		/// <summary>
		/// Method to Save the Chart to the Given File Path
		/// </summary>
		/// <param name="filePath">The Destintion Path</param>
		/// <param name="imageType">The specific Image Type</param>
		public void SaveTo(string filePath, System.Drawing.Imaging.ImageFormat imageType)
		{
			try
			{
				// Data is selected here as well as in the stream overload, so this path triggers
				// selection twice when the condition holds.
				if ((this.RequiresDataBinding && this.IsBoundUsingDataSourceID) || DataSource is DataSourceControl)
					PerformSelect();

				// File.Create makes the file or overwrites an existing one at this path.
				FileStream file = File.Create(filePath);
				SaveTo(file, imageType);
				file.Close();
			}
			catch (PathInvalidException pev)
			{
				throw pev;
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Method to Save the Chart to a Stream
		/// </summary>
		/// <param name="stream">The Destination Stream</param>
		/// <param name="imageType">The specified Image Type</param>
		public void SaveTo(Stream stream, System.Drawing.Imaging.ImageFormat imageType)
		{
			// A control bound through DataSourceID that still needs binding, or one whose
			// DataSource is a DataSourceControl, selects its data first so the image reflects
			// current data.
			if ((this.RequiresDataBinding && this.IsBoundUsingDataSourceID) || DataSource is DataSourceControl)
				PerformSelect();

			// The core is sized to the pixel width and height before drawing, and the renderer
			// uses the same pair, so the scene and the bitmap match.
			chartCore.SetSize(WidthInPix, HeightInPix); //46417
			chartCore.DrawChart();
			// The image background is set to white before rendering.
			renderCS.BackColor = Color.White;//54955
			// Rendering uses the scene graph just produced by DrawChart, so it must follow that
			// call.
			renderCS.RenderChart(chartCore.SceneGraph, WidthInPix, HeightInPix);

			try
			{
				renderCS.GetImage().Save(stream, imageType);
			}
			catch (PathInvalidException pev)
			{
				throw pev;
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
		}

		private void StreamTheImage(Stream outstream, System.Drawing.Bitmap bmp,
			System.Drawing.Imaging.ImageFormat imgType)
		{
			Stream workStream;

			// PNG, TIFF and BMP are first encoded into a MemoryStream and then copied to the
			// output. Other formats are written straight to the output stream.
			if (imgType == System.Drawing.Imaging.ImageFormat.Png ||
				imgType == System.Drawing.Imaging.ImageFormat.Tiff ||
				imgType == System.Drawing.Imaging.ImageFormat.Bmp)  
			{
				workStream = new MemoryStream();
			}
			else
			{
				workStream = outstream;
			}

			// Encoding happens before any byte reaches the output, so a buffered format writes
			// nothing to the output if encoding fails.
			bmp.Save(workStream, imgType);  

			#region Fix for Tiff & Png
			// Only the buffered formats reach this copy. A direct write has already gone to the
			// output stream.
			if (workStream is MemoryStream) 
			{
				byte[] data = ((MemoryStream)workStream).ToArray();
				outstream.Write(data, 0, data.Length);
			}
			#endregion
		}
		#endregion Image Generation

		#region Persistence
		/// <summary>
		/// Method to Save the Layout to the given file (XML based)
		/// </summary>
		/// <param name="component">The Component to Save</param>
		/// <param name="filePath">The File Path</param>
		[Obsolete("Please use SavePreset instead.")]
		public void SaveLayout(object component, string filePath)
		{
			XmlPersist.Persist(component, filePath);
		}

		/// <summary>
		/// Method to Save the Layout to the given file (XML based)
		/// </summary>
		/// <param name="component">The Component to Save</param>
		/// <param name="textWriter">The Target TextWriter</param>
		[Obsolete("Please use SavePreset instead.")]
		public void SaveLayout(object component, TextWriter textWriter)
		{
			XmlPersist.Persist(component, textWriter);
		}

		/// <summary>
		/// Method to Save the Layout to the given file (XML based)
		/// </summary>
		/// <param name="component">The Component to Save</param>
		/// <param name="xmlW">The XmlTextWriter </param>
		[Obsolete("Please use SavePreset instead.")]
		public void SaveLayout(object component, XmlTextWriter xmlW)
		{
			XmlPersist.Persist(component, xmlW);
		}

		/// <summary>
		/// Method to Load the Layout from the specified file (UltraChart.Appearance.xml based)
		/// </summary>
		/// <param name="component">The Component to Load</param>
		/// <param name="filePath">The File Path</param>
		[Obsolete("Please use LoadPreset instead.")]
		public void LoadLayout(object component, string filePath)
		{
			XmlPersist.UnPersist(component, filePath);
		}



		/// <summary>
		/// Method to Load the Layout from the specified file (UltraChart.Appearance.xml based)
		/// </summary>
		/// <param name="component">The Component to Load</param>
		/// <param name="streamReader">The StreamReader</param>
		[Obsolete("Please use LoadPreset instead.")]
		public void LoadLayout(object component, StreamReader streamReader)
		{
			XmlPersist.UnPersist(component, (TextReader)streamReader);
		}



		/// <summary>
		/// Method to Load the Layout from the specified file (UltraChart.Appearance.xml based)
		/// </summary>
		/// <param name="component">The Component to Load</param>
		/// <param name="xmlW">The Xml Text Reader</param>
		[Obsolete("Please use LoadPreset instead.")]
		public void LoadLayout(object component, XmlTextReader xmlW)
		{
			XmlPersist.UnPersist(component, xmlW);
		}
		/// <summary>
		/// Sets the forced design time state.
		/// </summary>
		private bool ForceDesignMode
		{
			get { return this._ForceDesignMode; }
			set { this._ForceDesignMode = value; }
		}
		/// <summary>
		/// Returns a flag indicating if the control is being instantiated in the designer.
		/// </summary>
		/// <returns></returns>
		public bool IsDesignMode()
		{
			// The control counts as being in design mode when the mode is forced, or when its site
			// reports design mode. Otherwise it falls back to the base DesignMode.
			if (!this.ForceDesignMode && (this.Site == null || !this.Site.DesignMode))
				return this.DesignMode;

			return true;
		}
		#endregion

		#region Events

		#region InvalidDataReceived
		/// <summary>
		/// The event is fired by the corresponding chart UltraChart provider when the validity of the data changed
		/// </summary>
		[Obsolete("Please use OnInvalidDataReceived instead.")]
		protected void OnInvalidData(String info)
		{
			if (bk != null)
				bk(this, info);
		}

		/// <summary>
		/// Method to fire if there is Invalid Data
		/// </summary>
		/// <param name="validity">Is the Data Valid?</param>
		/// <param name="invalidMessage">Information about the Data?</param>
		public void DataValidity(bool validity, string invalidMessage)
		{
			// Only invalid data raises the event, so passing true does nothing.
			if (!validity)
				OnInvalidData(invalidMessage);
		}

		/// <summary>
		/// Method to fire if there is Invalid Data
		/// </summary>
		/// <param name="validity">Is the Data Valid?</param>
		/// <param name="invalidArgs">The Invalid Data Arguments</param>
		public void DataValidity(bool validity, ChartDataInvalidEventArgs invalidArgs)
		{
			// The string handler is raised first and then InvalidDataReceived, both with the same
			// message text. A valid result raises neither.
			if (!validity)
			{
				OnInvalidData(invalidArgs.Text);
				OnInvalidDataReceived(invalidArgs);
			}
		}

		/// <summary>
		/// Event Handler called when Invalid Data is Found
		/// </summary>
		public event ChartDataInvalidEventHandler InvalidDataReceived
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { bn += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { bn -= value; }
		}

		/// <summary>
		/// method that actually does the event firing
		/// </summary>
		/// <param name="e"></param>
		protected void OnInvalidDataReceived(ChartDataInvalidEventArgs e)
		{
			if (bn != null)
				bn(this, e);
		}
		#endregion InvalidDataReceived

		#region FillSceneGraph
		/// <summary>
		/// The event that will be called after the chart has been successfully rendered into a scene
		/// </summary>
		public event FillSceneGraphEventHandler FillSceneGraph
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { bo += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { bo -= value; }
		}

		void IChartComponent.OnFillSceneGraph(FillSceneGraphEventArgs e)
		{
			if (bo != null)
				bo(this, e);
		}
		#endregion FillSceneGraph

		#region Reset
		/// <summary>
		/// Method to Invalidate All Layers of a Chart
		/// </summary>
		public void InvalidateLayers()
		{
			// Each layer is pointed back at this chart core and component before the core is
			// invalidated, so layers that were set or loaded from elsewhere draw against this
			// control.
			foreach (object obj in chartCore.LayerHash.Keys)
			{
				((ILayer)chartCore.LayerHash[obj]).ChartCore = chartCore;
				((ILayer)chartCore.LayerHash[obj]).ChartComponent = this;
			}
			chartCore.Invalidate();
		}

		#endregion Reset

		#region Layer
		/// <summary>
		/// Layer is a proper data structure used to store information related with each layer like the Y-Axis extent
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("Web_SR_58")]
		[Browsable(false)]
		public Hashtable Layer
		{
			get
			{
				return chartCore.LayerHash;
			}
			set
			{
				chartCore.LayerHash = value;
			}
		}
		#endregion Layer

		#region UserLayerIndex
		/// <summary>
		/// UserLayerIndex stores user indexes which are related not only to ObjectIDs but also to their sort indexes which must be in sync at all times
		/// </summary>
		[Browsable(false)]
		[LocalizedDescription("Web_SR_59")]
		[LocalizedCategory("Web_SR_1")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string[] UserLayerIndex
		{
			get
			{
				return userLayerIndex;
			}
			set
			{
				// A null assignment is ignored, so the array that is already held stays in place.
				if (value != null)
					userLayerIndex = value;
			}
		}
		#endregion UserLayerIndex

		#region ChartData

		/// <summary>
		/// Event Handler called when User Clicks on Chart Data
		/// </summary>
		public event ChartDataClickedEventHandler ChartDataClicked
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { bp += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { bp -= value; }
		}
		/// <summary>
		/// Event Handler called when User Does a Double Click on Chart Data
		/// </summary>
		public event ChartDataClickedEventHandler ChartDataDoubleClicked
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { bq += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { bq -= value; }
		}
		#endregion //ChartData

		#region PostBackEvent
		/// <summary>
		/// This method handles the postback.
		/// </summary>
		/// <param name="eventArgument">The request string containing the details of the chart element that was clicked.
		/// The details are seperated by the & character and are; the X value of the element,
		/// the Y value, the X location of the click, the Y location, the data point location index and the type
		/// of event (click or dblclick).</param>
		public void RaisePostBackEvent(string eventArgument)
		{
			//ex: 47&95&230367&255&2099&255&click
			int row, col;
			double val;

			// Fields are read by position: 0 row, 1 column, 2 value, 3 and 4 the click location, 5
			// the location index, 6 the event name. In the sample above, row 47, column 95, value
			// 230367, location index 255, event "click".
			string[] vars = eventArgument.Split('&');

			// Row and column are parsed without a guard, so a non-numeric field here throws before
			// any event is raised.
			row = int.Parse(vars[0]);
			col = int.Parse(vars[1]);

			string xLocation = this.Page.Server.UrlDecode(vars[3]);
			string yLocation = this.Page.Server.UrlDecode(vars[4]);
			// The location index is kept both as the decoded string, which goes to the event args,
			// and as an int, which picks which part of a compound value to use.
			string locationIndex = this.Page.Server.UrlDecode(vars[5]);			
			// Stays -1 when the index is not an integer, which sends the switch below to the
			// default case.
			int locationIndexValue = -1;
			try 
			{
				locationIndexValue = int.Parse(locationIndex);
			}
			catch {}

			// The value defaults to 0 when it is missing, empty or not a number.
			val = 0;
			int divider = locationIndexValue;
			// Node and OHLC locations take the second '|'-separated part of the value field, and
			// every other location takes the first. For "10|20", a Node click reports 20 and any
			// other location reports 10.
			switch (divider) 
			{
				case (int) LocationType.Node :
				case (int) LocationType.OHLC :
					divider = 1;
					break;
				default :
					divider = 0;
					break;
			}

			// A '|' marks a compound value. Only the part chosen by divider is used, and the rest
			// are ignored.
			if (vars[2].IndexOf('|') > -1)
			{
				// Filler values 
				string[] brokenVal = vars[2].Split('|');
				// When there are fewer parts than the chosen index, val keeps its 0 default.
				if (brokenVal.Length > divider) 
				{
					// An empty part counts as 0. A non-empty part that is not a number throws
					// here, unlike the single-value branch below, which falls back to 0.
					if (brokenVal[divider].Length > 0) 
						val = double.Parse(brokenVal[divider]);
					else
						val = 0;
				}
			}
			else 
			{
				// A single value that cannot be parsed is reported as 0 rather than stopping the
				// postback.
				try{ val = double.Parse(vars[2]); }
				catch {val = 0;}
			}

				
			// Without a seventh field no click event is raised, but the format string below is
			// still restored.
			if (vars.Length > 6) 
			{
				ChartDataEventArgs clickEvent = new ChartDataEventArgs(row, col, val,
					locationIndex, xLocation, yLocation);
				// Only the exact strings "click" and "dblclick" raise an event, and each is raised
				// only when it has subscribers.
				if (vars[6] == "click" && bp != null)
					bp(this, clickEvent);
				else if (vars[6] == "dblclick" && bq != null)
					bq(this, clickEvent);
			}

			// Puts back the X axis item format string held in classHashTable, so a postback leaves
			// the axis labels formatted as the stored value says.
			if (classHashTable!=null && classHashTable["Axis.X.Labels.ItemFormatString"]!=null)
				this.Axis.X.Labels.ItemFormatString = classHashTable["Axis.X.Labels.ItemFormatString"].ToString();
		}
		#endregion //PostBackEvent

		#region IProvidePrimitives Members
		/// <summary>
		/// Provides access to the Scene underlying this Chart.  This object represents each visible element contained within
		/// the chart
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IProvidePrimitives Primitives
		{
			get
			{
				// When the scroll bar is enabled the scroll scene is returned rather than the main
				// scene graph, so callers see the primitives that are actually on display.
				if (mEnableScrollBar)
					return chartCore.ScrollScene;
				return chartCore.SceneGraph;
			}
		}
		#endregion //IProvidePrimitives Members

		#region IUltraLicensedComponent Members

		UltraLicense IUltraLicensedComponent.License
		{
			get { return license; }
		}
		#endregion // IUltraLicensedComponent Members

		#region About
		/// <summary>
		/// Displays the about dialog
		/// </summary>
		[Editor("Infragistics.WebUI.Shared.AboutDialogEditor, Infragistics.WebUI.Design.v8.2, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("Win_SR_32")]
		[LocalizedCategory("Web_SR_1")]
		[DesignOnly(true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ParenthesizePropertyName(true)]
		public object About
		{ get {return null; } }
		#endregion

		#region ScrollBarImage
		/// <summary>
		/// Gets or sets the image used for the scroll bar.
		/// </summary>
		[LocalizedDescription("Win_SR_41")]
		[LocalizedCategory("Web_SR_1")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TypeConverter(typeof(ImageConverter))]
		public System.Drawing.Bitmap ScrollBarImage
		{
			get
			{
				return chartCore.SkinImage;
			}
			set
			{
				chartCore.SkinImage = value;
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}
		/// <summary>
		/// Used to determine if ScrollBarImage is serialized
		/// </summary>
		/// <returns></returns>
		protected bool ShouldSerializeScrollBarImage()
		{
			// The image is serialized only while one is set.
			return chartCore.SkinImage != null;
		}
		/// <summary>
		/// Resets the ScrollBarImage
		/// </summary>
		public void ResetScrollBarImage()
		{
			// Going through the property also invalidates the layer-level cache.
			this.ScrollBarImage = null;
		}
		#endregion

		#region Data Binding

		/// <summary>
		/// Table os attributes which are exposed as properties in this class
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override object DataSource
		{
			get
			{
				return dataAppearance.DataSource;
			}
			set
			{
				dataAppearance.DataSource = value;
			}
		}

		/// <summary>
		/// Specifies tablename of a DataSource
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override string DataMember
		{
			get
			{
				return dataAppearance.DataMember;
			}
			set
			{
				dataAppearance.DataMember = value;
			}
		}

		/// <summary>
		/// Does the actual binding
		/// </summary>
		public void DataBind()
		{
			// Binds against the data appearance's current DataSource and DataMember, both of which
			// this control passes through.
			dataAppearance.DataBind();
		}
		#endregion Data Binding

		#region DeploymentScenario
		/// <summary>
		/// Deployment scenario property, Decides how to deploy the control
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[LocalizedCategory("Web_SR_1")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("Web_SR_52")]
		public WebDeploymentScenario DeploymentScenario
		{
			get
			{
				return deploymentScenario;
			}
			set
			{
				// Null is replaced by a fresh default scenario, so the getter never returns null
				// after a set.
				if (value == null)
					value = new WebDeploymentScenario(this);
				deploymentScenario = value;
			}
		}
		/// <summary>
		/// Used to determine if DeploymentScenario is serialized
		/// </summary>
		/// <returns></returns>
		protected bool ShouldSerializeDeploymentScenario()
		{
			return deploymentScenario.ShouldSerialize();
		}


		/// <summary>
		/// Resets DeploymentScenario
		/// </summary>
		public void ResetDeploymentScenario()
		{
			DeploymentScenario.Reset();
		}
		#endregion DeploymentScenario

		#region Dispose
		/// <summary>
		/// Releases all resources associated with this control instance.
		/// This method is called automatically when the Unload event is raised.
		/// </summary>
		protected override void OnUnload(EventArgs e)
		{
			// The license is disposed once and the field cleared, so a second unload does not
			// dispose it again.
			if (license != null)
			{
				license.Dispose();
				license = null;
			}


			base.OnUnload(e);
		}
		#endregion // Dispose

		#region DataBindMe
		/// <summary>
		/// Designer sets this (to true) to force the control to re-bind.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DataBindMe
		{
			get
			{

				// Always reads false. Only setting true does anything: it raises the DataBinding
				// handlers registered through the event below.
				return false;
			}
			set
			{
				// Setting false has no effect.
				if (value == true && this.br != null)
					br(this, new EventArgs());

			}
		}
		#endregion // EventHandles

		#region DataBinding
		/// <summary>
		/// Used by the CodeSerializer to de-couple the serializer from the accessor name.
		/// </summary>
		public event EventHandler DataBinding
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { br += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { br -= value; }
		}
		#endregion //DataBinding

		#region Updated
		/// <summary>
		/// This event is used to notify the data source that this component has been updated.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public event EventHandler Updated
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { bs += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { bs -= value; }
		}
		#endregion //Updated

		#region OnUpdated
		void IChartComponent.OnUpdated()
		{
			this.OnUpdated();
		}
		/// <summary>
		/// Raises the Updated event
		/// </summary>
		protected void OnUpdated()
		{
			if (this.bs != null)
				this.bs(this, new EventArgs());
		}
		#endregion //OnUpdated

		#region Version
		/// <summary>
		/// Returns the Internal Version of the Chart
		/// </summary>
		[Browsable(false)]
		[PersistenceMode(PersistenceMode.Attribute)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Version
		{
			get { return _version; }
			set { _version = value; }
		}

		/// <summary>
		/// Used to determine if Version is serialized
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeVersion()
		{
			// Version is always serialized, whatever its value.
			return true;
		}
		#endregion Version

		#region Section508
		/// <summary>
		/// Used to make all images in the chart 508 compliant.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[LocalizedDescription("Web_SR_1039")]
		[LocalizedCategory("Web_SR_1")]
		public bool Section508Compliant
		{
			get
			{
				return _Section508Compliant;
			}
			set
			{
				_Section508Compliant = value;
				// Each change notifies the component designer, so design-time views pick up the
				// new setting.
				this.UpdateComponentDesigner();
			}
		}

		/// <summary>
		/// Used to determine if Section508Compliant is serialized
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeSection508Compliant()
		{
			// Serialized only when the setting is true, which matches the false value that Reset
			// restores.
			return this._Section508Compliant;
		}

		/// <summary>
		/// Resets Section508Compliance
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetSection508Compliant()
		{
			this.Section508Compliant = false;

		}

		/// <summary>
		/// Used to set the Section508 Friendly ALT text for html elements
		/// in the chart.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[LocalizedCategory("Web_SR_1")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("SR_2004")]
		public Section508WebAppearance Section508
		{
			get
			{
				return this._Section508;
			}
			set
			{
				this._Section508 = value;
				this.UpdateComponentDesigner();
			}
		}

		/// <summary>
		/// Used to determine if Section508 is serialized
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeSection508()
		{
			return this._Section508.ShouldSerialize();
		}

		/// <summary>
		/// Resets Section508
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetSection508()
		{
			this.Section508.Reset();
		}
		#endregion

		#region PolarChart
		/// <summary>
		/// Represents chart property by setting chart type to polar
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[LocalizedCategory("Web_SR_1")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("SR_2002")]
		public PolarChartAppearance PolarChart
		{
			get
			{
				return (PolarChartAppearance)chartTypeAppearance[(int)ChartType.PolarChart];
			}
			set
			{
				// Null becomes a new default appearance. Each chart type appearance occupies its
				// own slot in chartTypeAppearance, indexed by its ChartType value.
				if (value == null)
					value = new PolarChartAppearance(this);
				chartTypeAppearance[(int)ChartType.PolarChart] = value;
				// Binds the appearance to this control, so an appearance assigned from outside
				// reports to this chart.
				chartTypeAppearance[(int)ChartType.PolarChart].SetComponent(this);
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>
		/// Used to determine if PolarChart is serialized
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializePolarChart()
		{
			return PolarChart.ShouldSerialize();
		}

		/// <summary>
		/// Resets PolarChart
		/// </summary>
		public void ResetPolarChart()
		{
			PolarChart.Reset();
		}
		#endregion

		#region ChartDrawItem
		/// <summary>
		/// This event is fired by chart for UI association of the charted data item with the chart
		/// </summary>
		public event ChartDrawItemEventHandler ChartDrawItem
		{
			// Handlers are attached to both the image renderer and the PDF renderer, so either
			// kind of output raises ChartDrawItem.
			add
			{
				renderCS.ChartDrawItem += value;
				renderPDF.ChartDrawItem += value;
			}
			remove
			{
				renderCS.ChartDrawItem -= value;
				renderPDF.ChartDrawItem -= value;
			}
		} 
		#endregion

		#region Series
		/// <summary>
		/// Method to Get the Collection of Series
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.UltraChart.Resources.Editor.SeriesCollectionEditor, Infragistics.WebUI.UltraChart.v8.2.Design, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public SeriesCollection Series
		{
			get
			{
				// Series belong to the composite chart appearance, so replacing CompositeChart
				// also replaces this collection.
				return this.CompositeChart.Series;
			}
		}
		#endregion Series

		#region CompositeChart
		/// <summary>
		/// Represents CompositeChart property
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[LocalizedDescription("SR_20053_5")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CompositeChartAppearance CompositeChart
		{
			get
			{
				return chartTypeAppearance[(int)ChartType.CompositeChart] as CompositeChartAppearance;
			}
			set
			{
				// Null becomes a new default composite appearance.
				if (value == null)
					value = new CompositeChartAppearance(this);
				chartTypeAppearance[(int)ChartType.CompositeChart] = value;
				chartTypeAppearance[(int)ChartType.CompositeChart].SetComponent(this);
				// Setting the composite chart rebinds and invalidates every layer, not only the
				// layer-level cache as the other chart types do.
				this.InvalidateLayers();
			}
		}

		/// <summary>
		/// Resets CompositeChart
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void ResetCompositeChart()
		{
			this.CompositeChart.Reset();
		}
		#endregion CompositeChart

		#region ToolTip
		/// <summary>
		/// Sets the tool tip for the chart
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string ToolTip
		{
			get
			{
				return base.ToolTip;
			}
			set
			{
				base.ToolTip = value;
			}
		}

		#endregion // ToolTip

		#region PerformSelect
		/// <summary>
		/// Perform the data selection.
		/// </summary>
		/// <remarks>
		/// <para class="body">This methods calls the <see cref="DataSource"/>PerformSelect"/> method to perform the actual data selection on the <br/>
		/// dataSource.</para>
		/// </remarks>
		protected override void PerformSelect()
		{
			// Selection ordering: a control without DataSourceID raises DataBinding here, before
			// the select. A DataSourceID-bound control raises it in the callback instead, once
			// data has arrived.
			if (!this.IsBoundUsingDataSourceID)
				this.OnDataBinding(EventArgs.Empty);

			

			// Data comes back through OnDataSourceViewSelectCallback, which binds it, and only
			// then are the flags set and DataBound raised.
			this.GetData().Select(this.CreateDataSourceSelectArguments(), new DataSourceViewSelectCallback(this.OnDataSourceViewSelectCallback));
			// Clearing RequiresDataBinding keeps SaveTo and later requests from selecting again
			// until the data is marked stale.
			this.RequiresDataBinding = false;
			this.MarkAsDataBound();
			this.OnDataBound(EventArgs.Empty);
		}

		/// <summary>
		/// Receives the rows from the data source view and raises DataBinding for DataSourceID
		/// binding, which matches the branch in PerformSelect, so the event fires once per select.
		/// </summary>
		private void OnDataSourceViewSelectCallback(IEnumerable retrievedData)
		{
			if (this.IsBoundUsingDataSourceID)
			{
				
				this.OnDataBinding(EventArgs.Empty);
			}

			this.PerformDataBinding(retrievedData);
		}

		/// <summary>
		/// Perform the actual data binding.
		/// </summary>
		/// <remarks>
		/// <para class="body">This method actually binds the databound control collection to the data. It iterates through the <br/>
		/// data retrieved by the PerformSelect()</para>
		/// </remarks>
		protected override void PerformDataBinding(IEnumerable retrievedData)
		{
			
			base.PerformDataBinding(retrievedData);
			// A null result leaves the chart's current data source and bound data unchanged.
			if (retrievedData != null)
			{
				// Rows from the view replace the data source, and the chart then binds to them.
				this.dataAppearance.DataSource = retrievedData;
				dataAppearance.DataBind();
			}
		}
		#endregion // PerformSelect

		#region Inherited width and Height

		/// <summary>
		/// Gets or sets whether themes apply to the Web server control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool EnableTheming 
		{
			get
			{
				return base.EnableTheming;
			}
			set
			{
				base.EnableTheming = value;
			}
		}

		/// <summary>
		/// Gets the font properties of the Web server control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override FontInfo Font
		{
			get
			{
				return base.Font;
			}
		}

		/// <summary>
		/// Gets or sets the CSS class rendered by the Web server control.
		/// </summary>
		[Browsable(false)]	   
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string CssClass
		{
			get
			{
				return base.CssClass;
			}
			set
			{
				base.CssClass = value;
			}
		}

		/// <summary>
		/// Gets or sets the foreground color (typically the color of the text) of the Web server control.
		/// </summary>
		[Browsable(false)]	   
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
			}
		}

		#endregion Inherited width and Height

		#region BoxChart

		[TypeConverter(typeof(ExpandableObjectConverter))]
		[LocalizedDescription("SR_20061_2")]
		[LocalizedCategory("Win_SR_1")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		/// <summary>
		/// Represents box chart property
		/// </summary>
		public BoxChartAppearance BoxChart
		{
			get
			{
				return (BoxChartAppearance)chartTypeAppearance[(int)ChartType.BoxChart];
			}
			set
			{
				if (value == null)
					value = new BoxChartAppearance(this);
				// Null becomes a new default box appearance, stored in the BoxChart slot.
				chartTypeAppearance[(int)ChartType.BoxChart] = value;
				chartTypeAppearance[(int)ChartType.BoxChart].SetComponent(this);
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}
		/// <summary>
		/// Used to determine if BoxChart is serialized
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeBoxChart()
		{
			return this.BoxChart.ShouldSerialize();
		}

		/// <summary>
		/// Resets BoxChart
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetBoxChart()
		{
			this.BoxChart.Reset();
		}
		#endregion BoxChart

		#region ProbabilityChart

		[TypeConverter(typeof(ExpandableObjectConverter))]
		[LocalizedDescription("SR_20061_2")]
		[LocalizedCategory("Win_SR_1")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		/// <summary>
		/// Represents ProbabilityChart proeprty
		/// </summary>
		public ProbabilityChartAppearance ProbabilityChart
		{
			get
			{
				return (ProbabilityChartAppearance)chartTypeAppearance[(int)ChartType.ProbabilityChart];
			}
			set
			{
				// Null becomes a new default probability appearance.
				if (value == null)
					value = new ProbabilityChartAppearance(this);
				chartTypeAppearance[(int)ChartType.ProbabilityChart] = value;
				chartTypeAppearance[(int)ChartType.ProbabilityChart].SetComponent(this);

				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>
		/// Used to determine if ProbabilityChart is serialized
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeProbabilityChart()
		{
			return this.ProbabilityChart.ShouldSerialize();
		}

		/// <summary>
		/// Resets ProbabilityChart
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetProbabilityChart()
		{
			this.ProbabilityChart.Reset();
		}
		#endregion ProbabilityChart

		#region PointChart3D

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[LocalizedDescription("SR_20062_54")]
		[LocalizedCategory("Win_SR_1")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]

		[TypeConverter(typeof(ExpandableObjectConverter))]
		/// <summary>
		/// Represent PointChart3D Property
		/// </summary>
		public PointChart3DAppearance PointChart3D
		{
			get
			{
				return (PointChart3DAppearance)chartTypeAppearance[(int)ChartType.PointChart3D];
			}
			set
			{
				// Null becomes a new default 3D point appearance.
				if (value == null)
					value = new PointChart3DAppearance(this);
				chartTypeAppearance[(int)ChartType.PointChart3D] = value;
				chartTypeAppearance[(int)ChartType.PointChart3D].SetComponent(this);
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>
		/// Used to determine if PointChart3D is serialized
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializePointChart3D()
		{
			return this.PointChart3D.ShouldSerialize();
		}

		/// <summary>
		/// Resets PointChart3D
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetPointChart3D()
		{
			this.PointChart3D.Reset();
		}
		#endregion PointChart3D

		#endregion

		#endregion Public Methods
	}
}
