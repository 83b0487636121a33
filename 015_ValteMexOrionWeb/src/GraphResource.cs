/*
 * Builds chart resources: CreateChart gathers the chart name, net object, period, titles, styling
 * and display size into one query-string collection, then turns it into a thumbnail image URL and
 * a link to a 640-pixel chart that opens in a new window. The thumbnail and link are added to the
 * given parent control unless auto-hide hides the resource's container. CreateChart also sets the
 * subtitle that the SubTitle property falls back to, so SubTitle gives the computed value only
 * after CreateChart has run.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Text;
using System.Collections.Specialized;
using System.Web;
using ValteMex.NPM.Common.Models;
using ValteMex.Orion.Web.Charting;
using ValteMex.Orion.Web.DAL;
using ValteMex.Orion.Web.NpmAdapters;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// Provides methods that manage chart creation.
    /// </summary>
    public abstract class GraphResource : BaseGraphResource
    {
        /// <summary>
        /// Period text or custom SubTitle chosen by CreateChart; SubTitle returns it when the
        /// resource has no subtitle of its own.
        /// </summary>
        private string _subtitle;
        /// <summary>
        /// Set by CreateChart from the chart info, for use by derived resources.
        /// </summary>
        protected string _chartType;
        protected string _netObject;
        protected string _returnURL;

        /// <summary>
        /// Same as the overload below, with no extra query parameters.
        /// </summary>
        protected void CreateChart(CustomPoller customPoller, string netObjectID, string chartName, Control parentControl)
        {
            CreateChart(customPoller, netObjectID, chartName, new Dictionary<string, string>(), parentControl);
        }

        /// <summary>
        /// Any queryParams entry replaces the value built here for the same key, but Width is then
        /// set to 640 for the full-size link.
        /// </summary>
        protected void CreateChart(CustomPoller customPoller, string netObjectID, string chartName, Dictionary<string, string> queryParams, Control parentControl)
        { 
            // The chart info also decides, through HideResource, whether an auto-hidden resource
            // stays hidden.
            ChartInfo chartInfo = ChartInfoFactory.Create(chartName);
            _chartType = chartInfo.GetChartType();
  
            NameValueCollection q = new NameValueCollection();
            q["ChartName"] = chartName;

            q["NetObject"] = netObjectID;
            q["ResourceID"] = Resource.ID.ToString();
            q["NetObjectPrefix"] = string.Empty;
            if (!string.IsNullOrEmpty(netObjectID))
            {
                _netObject = netObjectID;
                // Expects the ID to contain ':' and takes the text before the first one, e.g.
                // "X:5" gives "X"; an ID with no colon makes Substring throw.
                q["NetObjectPrefix"] = netObjectID.Substring(0, netObjectID.IndexOf(':'));
            }
            else
            {
                _netObject = string.Empty;
            }

            //support for selected grid rows in charts
            string prefRowsSettingName = netObjectID + ":Rows";
            q["Rows"] = string.Empty; //avoid null reference exceptions

            // Selected rows are stored per net object under "<netObjectID>:Rows", e.g. "X:5:Rows".
            if (!string.IsNullOrEmpty(Resource.Properties[prefRowsSettingName]))
                q["Rows"] = Resource.Properties[prefRowsSettingName];

            //support for custom titles
            q["Title"] = string.Empty;
            q["SubTitle"] = string.Empty;
            q["SubTitle2"] = string.Empty;

            // support for Period 
            string[] sub;
            // A custom range is two long values joined by '~', each a binary DateTime; they are
            // rewritten as readable dates and the range becomes the subtitle. A plain period gets
            // its localized name instead.
            if (GetStringValue("Period", ChartInfo.DefaultPeriod).Contains("~"))
            {
                sub = GetStringValue("Period", ChartInfo.DefaultPeriod).Split('~');
                q["Period"] = DateTime.FromBinary(long.Parse(sub[0])).ToString() + "~" + DateTime.FromBinary(long.Parse(sub[1])).ToString();
                _subtitle = q["Period"];
            }
            else
            {
                q["Period"] = GetStringValue("Period", ChartInfo.DefaultPeriod);
                _subtitle = ValteMex.Orion.Web.Charting.Periods.GetLocalizedPeriod(q["Period"]);
            }

            // A poller passed in takes precedence over the resource's stored CustomPollerID.
            if (customPoller != null)
                q["CustomPollerID"] = customPoller.CustomPollerID.ToString();
            else
                q["CustomPollerID"] = Resource.Properties["CustomPollerID"];

            // Title, SubTitle and SubTitle2 are URL-encoded here; the other values go into the URL
            // as they are.
            if (!string.IsNullOrEmpty(Resource.Properties["Title"]))
            {
                Resource.Title = Resource.Properties["Title"];
                q["Title"] = HttpUtility.UrlEncode(Resource.Properties["Title"]);
            }

            if (!string.IsNullOrEmpty(Resource.Properties["SubTitle"]))
            {
                // A configured subtitle replaces the period text set above.
                _subtitle = Resource.Properties["SubTitle"];
                q["SubTitle"] = HttpUtility.UrlEncode(Resource.Properties["SubTitle"]);
            }

            if (!string.IsNullOrEmpty(Resource.Properties["SubTitle2"]))
            {
                q["SubTitle2"] = HttpUtility.UrlEncode(Resource.Properties["SubTitle2"]);
            }

            q["SampleSize"] = GetStringValue("SampleSize", ChartInfo.DefaultSampleSize);
            q["ShowTrend"] = GetStringValue("ShowTrend", "True");

            int n;
            // FontSize is added only when the setting parses as an integer; otherwise the key is
            // left out, unless the mobile branch below sets it.
            if (int.TryParse(SettingsDAL.GetSetting("Web-ChartFontSize").SettingValue.ToString(), out n))
            {
                q["FontSize"] = n.ToString();
            }

            q["PlotStyle"] = string.Empty;
            if (!string.IsNullOrEmpty(Resource.Properties["PlotStyle"]))
                q["PlotStyle"] = Resource.Properties["PlotStyle"];

            q["SubsetColor"] = string.Empty;
            if (!string.IsNullOrEmpty(Resource.Properties["SubsetColor"]))
                q["SubsetColor"] = Resource.Properties["SubsetColor"];

            q["RYSubsetColor"] = string.Empty;
            if (!string.IsNullOrEmpty(Resource.Properties["RYSubsetColor"]))
                q["RYSubsetColor"] = Resource.Properties["RYSubsetColor"];

            if (!string.IsNullOrEmpty(Resource.Properties["EntityName"]))
                q["ChartEntity"] = Resource.Properties["EntityName"];

            if (!string.IsNullOrEmpty(Resource.Properties["ShowSum"]))
                q["ShowSum"] = Resource.Properties["ShowSum"];

            if (!string.IsNullOrEmpty(Resource.Properties["DataColumnName"]))
                q["DataColumnName"] = Resource.Properties["DataColumnName"];

            string isMobile = Request.QueryString["IsMobileView"];
            q["Width"] = Resource.Width.ToString();

            bool isMobileFlag = false;
            // A mobile request gets a fixed 300-pixel thumbnail and small font, and later a 100%
            // wide holder div.
            if (isMobile != null && isMobile.ToString().Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                q["FontSize"] = "2"; // font sizes 2,3,4 are in increasing order of size
                q["Width"] = "300";
                isMobileFlag = true;
            }

            // add custom query params
            foreach (KeyValuePair<string, string> keyValuePair in queryParams)
            {
                // Applied last, so callers can override any computed parameter.
                q[keyValuePair.Key] = keyValuePair.Value;
            }

            Literal thumbChartRef = new Literal();
            // determine thumb and image urls
            string thumbChartUrl = GetFormattedURL("/Orion/NetPerfMon/Chart.aspx", q);
            // The thumbnail URL is built now, while Width still holds the resource or mobile
            // width.
            thumbChartRef.Text = string.Format("<img src=\"{0}\" />", thumbChartUrl);
            // Changing Width after the thumbnail URL is built makes only the full-size link use
            // 640.
            q["Width"] = "640"; // width of the full-size chart

            var imageControl = new HtmlAnchor();
            imageControl.HRef = GetFormattedURL("/Orion/NetPerfMon/CustomChart.aspx", q);
            imageControl.Attributes["onclick"] = "window.open(this.href); return false;";

            INpmCustomPollerAdapter customPollerAdapter;
            CustomPollerAssignment selectedTypeAssignmentView;
            // The using block disposes the adapter once the assignment has been read; a null
            // result counts as no assignment for auto-hide.
            using (customPollerAdapter = NpmAdapterFactory.CreateCustomPollerAdapter())
            {
                selectedTypeAssignmentView = customPollerAdapter.GetCustomPollerAssignment(customPoller, netObjectID);
            }

            // Receives the full parameter set, including Width 640, before HideResource is asked.
            chartInfo.LoadResourceProperties(q);

            // Auto-hide applies only when the AutoHide property is "1".
            if (Resource.Properties["AutoHide"] != null && Resource.Properties["AutoHide"].Equals("1", StringComparison.OrdinalIgnoreCase))
            {
                if ((customPoller != null && selectedTypeAssignmentView == null && !string.IsNullOrEmpty(netObjectID)) 
                    || chartInfo.HideResource(netObjectID))
                {
                    // first parent is the literal, second parent is the control
                    parentControl.Parent.Parent.Visible = false;
                    // Returning here leaves the parent control empty.
                    return;
                }
            }
           
            // change the width of the holding DIV based on hidden/shown users
            imageControl.Controls.Add(new LiteralControl("<div style=\"width: " + (!isMobileFlag ? Resource.Width.ToString() + "px; " : "100%;") + "text-align:center; padding:1px; padding-bottom:1px; \">"));
            // Wraps the thumbnail in a div inside the anchor, so clicking the image opens the
            // full-size chart.
            imageControl.Controls.Add(thumbChartRef);
            imageControl.Controls.Add(new LiteralControl("</div>"));

            parentControl.Controls.Add(imageControl);
        }

        /// <summary>
        /// Joins the parameters in insertion order, with '?' before the first and '&amp;' before
        /// the rest, e.g. "/p?ChartName=A&amp;NetObject=B". ReturnTo comes last when a return URL
        /// exists.
        /// </summary>
        private string GetFormattedURL(string page, NameValueCollection queryParams)
        {
            StringBuilder url = new StringBuilder();
            url.Append(page);

            string separator = "?";
            foreach (string key in queryParams.AllKeys)
            {
                url.AppendFormat("{0}{1}={2}", separator, key, queryParams[key]);
                separator = "&";
            }

            if (!string.IsNullOrEmpty(ReferrerRedirectorBase.GetReturnUrl()))
            {
                url.AppendFormat("{0}ReturnTo={1}", separator, ReferrerRedirectorBase.GetReturnUrl());
            }

            return url.ToString();
        }

        public override string SubTitle
        {
            get
            {
                // A blank or whitespace resource subtitle falls back to the value CreateChart
                // computed.
                if (string.IsNullOrEmpty(Resource.SubTitle.Trim()))
                    return _subtitle;
                else
                    return Resource.SubTitle;
            }
        }

        /// <summary>
        /// Returns a query-string fragment that begins with '&amp;', e.g. Title "Cpu Load" gives
        /// "&amp;Title=Cpu+Load&amp;FontSize=…". FontSize is always added, with the raw setting
        /// value.
        /// </summary>
        public virtual string GetTitlePrefix()
        {            
            StringBuilder sb = new StringBuilder();
            string[] stringArray = new string[] { "Title", "SubTitle", "SubTitle2" };
            foreach (string item in stringArray)
            {
                if (!string.IsNullOrEmpty(Resource.Properties[item]))
                    sb.Append(string.Format("&{0}={1}", item, HttpUtility.UrlEncode(Resource.Properties[item])));
            }

            sb.Append(string.Format("&{0}={1}", "FontSize", SettingsDAL.GetSetting("Web-ChartFontSize").SettingValue.ToString()));
            return sb.ToString();
        }

        private string _lastError = string.Empty;
    }
}
