/*
 * Builds a chart resource that renders through the client-side v2 chart script. HandleInit loads
 * the chart settings for the resource, picks a rendering event handler, and adds the script
 * include, chart div, legend placeholder and initializer script in that order. Each OnLoad calls
 * the handler and then either shows an edit prompt, when the settings are invalid or the prompt is
 * forced, or sizes the chart div, loads an optional legend and serializes the display details into
 * the initializer call. Subclasses supply the net object prefix, the element IDs to chart and
 * whether customization is allowed, and they may override how the details and the script are
 * produced.
 */
namespace ValteMex.Orion.Web.Charting.v2
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Web.Script.Serialization;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    using ValteMex.Logging;
    using ValteMex.Orion.Web.InformationService;
    using ValteMex.Orion.Web.UI;

    /// <summary>
    /// Base class for standard chart resources that use the v2 chart viewer
    /// to display charts in a standard format on the web.
    /// </summary>
    public abstract class StandardChartResource : BaseResourceControl, IResourceSupportsInitialization
    {
        /// <summary>
        /// Shared by all instances; it records failures to create the configured rendering event
        /// handler.
        /// </summary>
        private static Log _log = new Log();

        /// <summary>
        /// Chosen once in HandleInit and never null, because it falls back to
        /// NullChartRenderingEventHandler, so OnLoad calls it without a check.
        /// </summary>
        private ChartRenderingEventHandler _renderingEventHandler;

        /// <summary>
        /// When false, the edit prompt is shown without an edit link.
        /// </summary>
        protected abstract bool AllowCustomization { get; }

        /// <summary>
        /// Written into the resource's NetObjectPrefix property whenever the stored value differs.
        /// </summary>
        protected abstract string NetObjectPrefix { get; }

        /// <summary>
        /// Supplies the IDs sent to the client as netObjectIds; it is enumerated each time
        /// GenerateDisplayDetails runs.
        /// </summary>
        protected abstract IEnumerable<string> GetElementIdsForChart();

        /// <summary>
        /// Its body is set to the initializeStandardChart call; it is added after the chart div and
        /// legend so those elements already exist when the inline script runs.
        /// </summary>
        protected HtmlGenericControl ScriptInitializer { get; private set; }

        /// <summary>
        /// The chart renders into this div, whose ClientID is sent as renderTo; the div also hosts
        /// the edit prompt.
        /// </summary>
        protected HtmlGenericControl ChartPlaceHolder { get; set; }

        protected PlaceHolder LegendPlaceholder { get; set; }

        protected IncludeCharts IncludeChartsControl { get; set; }

        /// <summary>
        /// Stays null unless the settings name a legend control path, in which case
        /// legendInitializer is sent as null.
        /// </summary>
        protected IChartLegendControl ChartLegendControl { get; private set; }

        /// <summary>
        /// Assigned in HandleInit, so ChartOptions, HelpLinkFragment and chart creation all depend
        /// on HandleInit having run first.
        /// </summary>
        public ChartResourceSettings ChartResourceSettings { get; private set; }

        /// <summary>
        /// The zoom the chart opens with; the resource's ChartInitialZoom setting unless set.
        /// </summary>
        public string InitialZoom { get; set; }

        /// <summary>
        /// Holds the serialized display details, or "{}" when the edit prompt is shown; it becomes
        /// the first argument of the initializer call.
        /// </summary>
        protected string DisplayDetails { get; set; }

        /// <summary>
        /// Disables automatic needs edit placeholder on render.
        /// </summary>
        public bool ForceDisplayOfNeedsEditPlaceholder { get; set; }

        /// <summary>
        /// Invalid settings yield an empty JSON object so that the script call stays well formed.
        /// </summary>
        protected string ChartOptions
        {
            get
            {
                if (!this.ChartResourceSettings.IsValid)
                {
                    return "{}";
                }

                return this.ChartResourceSettings.ChartOptionsJson;
            }
        }

        /// <summary>
        /// Must run before OnLoad, because it assigns the settings and the handler that later steps
        /// use without null checks. The prefix is written to the resource before the settings are
        /// read from that resource.
        /// </summary>
        protected virtual void HandleInit(Control resourceWrapperContents)
        {
            EnsureNetObjectPrefixSet();
            this.ChartResourceSettings = ChartResourceSettings.FromResource(this.Resource, new ChartSettingsDAL());

            _renderingEventHandler = CreateChartRenderingEventHandler();

            ScriptInitializer = new HtmlGenericControl("script");
            ScriptInitializer.Attributes.Add("type", "text/javascript");

            ChartPlaceHolder = new HtmlGenericControl("div");
            LegendPlaceholder = new PlaceHolder();

            IncludeChartsControl = new IncludeCharts()
                {
                    Debug = true
                };

            // The order of controls is important
            resourceWrapperContents.Controls.Add(IncludeChartsControl);
            // The script include comes before the chart div and legend, and the initializer script
            // comes last, so the chart code and its target elements are in place before
            // initialization.
            resourceWrapperContents.Controls.Add(ChartPlaceHolder);
            resourceWrapperContents.Controls.Add(this.LegendPlaceholder);
            resourceWrapperContents.Controls.Add(ScriptInitializer);

            // The handler receives the resource after its wrapper controls have been added.
            _renderingEventHandler.OnInit(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this._renderingEventHandler.OnLoad(this);

            // The chart is built on every request, since dynamically added controls are not
            // kept across postbacks.
            CreateStandardChartResource();
        }

        protected void CreateStandardChartResource()
        {
            // On this path the div is left unsized and the initializer script is never set, so the
            // script element stays empty and only the edit prompt shows.
            if (!this.ChartResourceSettings.IsValid || this.ForceDisplayOfNeedsEditPlaceholder)
            {
                DisplayDetails = "{}";
                ShowNeedEditPlaceholder();
                return;
            }

            // Width acts only as a minimum, while height is fixed; for example, 400 and 300 give
            // min-width:400px and height:300px.
            ChartPlaceHolder.Style["min-width"] = ChartResourceSettings.Width + "px";
            ChartPlaceHolder.Style[HtmlTextWriterStyle.Height] = ChartResourceSettings.Height + "px";

            // The legend has to exist before GenerateDisplayDetails reads its LegendInitializer.
            CreateLegendControl();

            var displayDetails = GenerateDisplayDetails();
            DisplayDetails = new JavaScriptSerializer().Serialize(displayDetails);

            SetChartInitializerScript();
        }

        protected virtual void SetChartInitializerScript()
        {
            // Both values are inserted as raw JSON object literals, for example
            // initializeStandardChart({"title":...}, {}).
            string script = string.Format("SW.Core.Charts.initializeStandardChart({0}, {1});", DisplayDetails, ChartOptions);
            ScriptInitializer.InnerHtml = script;
        }

        protected void ShowNeedEditPlaceholder()
        {
            // The resource string takes list, link and bold markup pieces as format arguments, and
            // the edit URL is attribute-encoded before it goes into the href.
            var helpfulHtml = new StringBuilder();

            // common text
            helpfulHtml.AppendLine(string.Format(Core.Strings.Resources.LIBCODE_IB0_3, "<ul><li>",
                                                 string.Format("<a href=\"{0}\"><font color=\"blue\"><b>", System.Web.HttpUtility.HtmlAttributeEncode(EditURL)),
                                                 "</b></font></a>", "</li><li>", "</li></ul>", "<span style=\"font-weight:bold;\">", "</span>"));

            // The edit link is passed only when customization is allowed; the watermark image and
            // colors are fixed.
            this.ChartPlaceHolder.Controls.Add(new WebResourceWantsEdit
            {
                HelpfulHtml = helpfulHtml.ToString(),
                EditUrl = (AllowCustomization) ? EditURL : null,
                WatermarkImage = "/Orion/images/ResourceWatermarks/Watermark.CustomNodeChart.gif",
                BackgroundPosition = "right bottom",
                WatermarkBackgroundColor = "#f2f2f2"
            });
        }

        /// <summary>
        /// Without a net object provider or net object, the configured title and subtitle are used
        /// unchanged. Otherwise an empty title falls back to the object's name, and ${...} macros
        /// in either string are expanded from the object's properties.
        /// </summary>
        protected virtual Dictionary<string, object> GenerateDisplayDetails()
        {
            string title = ChartResourceSettings.Title;
            string subTitle = ChartResourceSettings.SubTitle;

            var provider = GetInterfaceInstance<INetObjectProvider>();

            if (provider != null)
            {
                var netObject = provider.NetObject;
                if (netObject != null)
                {
                    if (string.IsNullOrEmpty(title))
                    {
                        title = netObject.Name;
                    }

                    if (title.Contains("${") || subTitle.Contains("${"))
                    {
                        var props = netObject.ObjectProperties;
                        title = Macros.ParseDataMacros(title, props, true, false);
                        subTitle = Macros.ParseDataMacros(subTitle, props, true, false);
                    }
                }
            }

            // The keys are the names the client script reads; TotalDays turns the date span into
            // fractional days, so 12 hours becomes 0.5.
            var typedBag = new Dictionary<string, object>();
            typedBag["dataUrl"] = this.ChartResourceSettings.DataUrl;
            typedBag["title"] = title;
            typedBag["subtitle"] = subTitle;
            typedBag["showTitle"] = this.ChartResourceSettings.ShowTitle;
            typedBag["netObjectIds"] = GetElementIdsForChart().ToArray();
            typedBag["sampleSizeInMinutes"] = ChartResourceSettings.SampleSize;
            typedBag["timespanInDays"] = ChartResourceSettings.ChartDateSpan.TotalDays;
            typedBag["renderTo"] = this.ChartPlaceHolder.ClientID;
            // ChartLegendControl is unset when no legend control path is configured.
            typedBag["legendInitializer"] = this.ChartLegendControl != null ? (object)this.ChartLegendControl.LegendInitializer : null;
            typedBag["CalculateTrendLine"] = ChartResourceSettings.CalculateTrendLine;
            typedBag["CalculateSum"] = ChartResourceSettings.CalculateSum;
            typedBag["Calculate95thPercentile"] = ChartResourceSettings.Calculate95thPercentile;
            typedBag["initialZoom"] = InitialZoom ?? ChartResourceSettings.ChartInitialZoom;
            typedBag["ResourceProperties"] = GetResourcePropertiesAsDictionary();

            return typedBag;
        }

        /// <summary>
        /// Flattens Resource.Properties into string pairs by calling ToString on each key and
        /// value; if two keys produce the same string, the later one wins.
        /// </summary>
        private Dictionary<string, string> GetResourcePropertiesAsDictionary()
        {
            Dictionary<string, string> d = new Dictionary<string, string>();

            foreach (var o in this.Resource.Properties)
            {
                System.Collections.DictionaryEntry p = (System.Collections.DictionaryEntry)o;
                d[p.Key.ToString()] = p.Value.ToString();
            }
            
            return d;
        }

        private void CreateLegendControl()
        {
            if (string.IsNullOrEmpty(ChartResourceSettings.ChartLegendControl))
            {
                return;
            }

            // The configured path is loaded as a user control; the cast throws if that control
            // does not implement IChartLegendControl.
            ChartLegendControl = (IChartLegendControl)this.LoadControl(ChartResourceSettings.ChartLegendControl);
            LegendPlaceholder.Controls.Add((Control)ChartLegendControl);
        }

        #region IBaseResource Members

        public override string EditURL
        {
            get
            {
                // Starts from the resource ID and adds NetObject, ViewID and ThinAP only when they
                // are present; for example, resource 12 on view 5 gives
                // /Orion/Charts/EditChartResource.aspx?ResourceID=12&ViewID=5.
                var editUrl = string.Format(
                    "/Orion/Charts/EditChartResource.aspx?ResourceID={0}",
                    this.Resource.ID);

                if (!string.IsNullOrEmpty(Request["NetObject"]))
                {
                    editUrl = string.Format("{0}&NetObject={1}", editUrl, System.Web.HttpUtility.UrlEncode(Request["NetObject"]));
                }

                if (Page is OrionView)
                {
                    editUrl = string.Format("{0}&ViewID={1}", editUrl, ((OrionView)Page).ViewInfo.ViewID);
                }

                if (!string.IsNullOrEmpty(Request.QueryString["ThinAP"]))
                    editUrl = string.Format("{0}&ThinAP={1}", editUrl, System.Web.HttpUtility.UrlEncode(Request.QueryString["ThinAP"]));

                return editUrl;
            }
        }


        public override string HelpLinkFragment
        {
            get { return ChartResourceSettings.HelpLinkFragment; }
        }

        #endregion

        /// <summary>
        /// Runs a one-parameter SWQL query and returns the first column of each row as a string.
        /// </summary>
        protected IEnumerable<string> GetElementsFromSwql(string swql, string paramName, object paramValue)
        {
            using (InformationServiceProxy proxy = InformationServiceProxy.CreateV3())
            {
                var data = proxy.Query(swql, new Dictionary<string, object>() { { paramName, paramValue } });
                // ToList materializes the IDs before the proxy is disposed at the end of the using
                // block.
                var ids = data.Rows.Cast<DataRow>().Select(x => x[0].ToString()).ToList();
                return ids;
            }
        }

        protected void EnsureNetObjectPrefixSet()
        {
            // The stored property is read with an empty default and overwritten only when it
            // differs from the subclass prefix.
            string prefix = this.GetStringValue("NetObjectPrefix", string.Empty);
            if (this.NetObjectPrefix != prefix)
            {
                this.Resource.Properties["NetObjectPrefix"] = this.NetObjectPrefix;
            }
        }

        /// <summary>
        /// Ignores a null resource; otherwise it writes the prefix to this control's own Resource,
        /// not to the argument.
        /// </summary>
        public void InitializePropertiesForEdit(ResourceInfo resource)
        {
            if (resource == null)
            {
                return;
            }

            EnsureNetObjectPrefixSet();
        }

        /// <summary>
        /// Constructs a new chart rendering event handler from the configuration data
        /// in ChartResourceSettings.ChartSettings that was loaded by this instance.
        /// </summary>
        /// <returns>Never returns null</returns>
        private ChartRenderingEventHandler CreateChartRenderingEventHandler()
        {
            // Missing settings, an empty class name, a type that cannot be created, or a type not
            // derived from ChartRenderingEventHandler all fall back to the null handler.
            if (ChartResourceSettings.ChartSettings == null)
            {
                return new NullChartRenderingEventHandler();
            }

            string className = ChartResourceSettings.ChartSettings.ChartRenderingEventHandler;
            if (string.IsNullOrEmpty(className))
            {
                return new NullChartRenderingEventHandler();
            }

            try
            {
                // GetType returns null for an unknown name rather than throwing; CreateInstance
                // then throws on null and a warning is logged, while an instance of the wrong type
                // is dropped without logging.
                Type t = Type.GetType(className, false);
                var handler = Activator.CreateInstance(t) as ChartRenderingEventHandler;
                if (handler != null)
                {
                    return handler;
                }
            }
            catch (Exception ex)
            {
                _log.Warn("Unable to load chart rendering event handler from class " + className, ex);
            }

            return new NullChartRenderingEventHandler();
        }
    }
}
