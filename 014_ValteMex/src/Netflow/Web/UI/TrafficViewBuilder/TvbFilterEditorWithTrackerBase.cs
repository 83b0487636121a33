/*
 * Base for traffic view filter editors that hand all filter state to a tracker object. Loading and
 * saving filters, loading UI content, reading the current filter, and the exclude and
 * maximum-count options all call GetFilterTracker and forward to it, so the editor holds no filter
 * state itself. OnInit first runs the base initialization and then tells the tracker this editor
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Web.UI.TrafficViewBuilder
{
    using Utility;

    public abstract class TvbFilterEditorWithTrackerBase : TvbFilterEditorBase, ITvbFilterEditorWithTracker
    {
        public abstract Type GetFilterType();

        public abstract string GetValueForKey(string key);

        protected abstract ITvbFilterTracker GetFilterTracker();

        public abstract KeyValuePair<string, string> GetCurrentKeyAndValue();

        public abstract void SetCurrentKeyAndValue(KeyValuePair<string, string> keyVal);

        public abstract void GetTextBoxesToRegisterEnterKey(List<WebControl> textBoxes);

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            GetFilterTracker().FilterEditorInitialized(this);
        }

        /// <summary>
        /// Each member calls GetFilterTracker afresh, so a subclass that returned different
        /// trackers between calls would split loading, saving and the options across them.
        /// </summary>
        public override void LoadFromFilters(IFilterCollection filters)
        {
            GetFilterTracker().LoadFromFilters(filters);
        }

        public override void SaveToFilters(IFilterCollection filters)
        {
            GetFilterTracker().SaveToFilters(filters);
        }

        public override void LoadUiContent()
        {
            base.LoadUiContent();
            GetFilterTracker().LoadUiContent();
        }

        public INetflowFilter GetCurrentFilter()
        {
            return GetFilterTracker().GetCurrentFilter();
        }

        public bool EnableExcludeOption
        {
            get
            {
                return GetFilterTracker().EnableExcludeOption;
            }
            set
            {
                GetFilterTracker().EnableExcludeOption = value;
            }
        }

        public int MaxFiltersCount
        {
            get
            {
                return GetFilterTracker().MaxFiltersCount;
            }
            set
            {
                GetFilterTracker().MaxFiltersCount = value;
            }
        }

        public void ShowAsyncErrorMessage(string message)
        {
            // JavaScriptStringEncode escapes quotes so the message stays inside the single-quoted
            // alert literal. Because the key and type are fixed, repeated calls within one request
            // register the script only once.
            ScriptManager.RegisterStartupScript(this, GetType(), "FilterEditorErrorMessage", "alert('" + HttpUtility.JavaScriptStringEncode(message) + "');", true);
        }
    }
}
