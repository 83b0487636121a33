/*
 * Base for filter editor user controls. It requires subclasses to load and save filters and to
 * provide a title and their UI content, and it lets them raise a subtitle change. LoadUiContent
 * runs InternalLoadUiContent at most once per control. The "already loaded" flag is saved in view
 * state, so a second call throws even on a later postback.
 */
using System;
using System.Web.UI;

using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Web.UI.TrafficViewBuilder
{
    public abstract class TvbFilterEditorBase : UserControl
    {
        public event EventHandler<TitleChangedEventArgs> SubTitleChanged;

        public abstract void LoadFromFilters(IFilterCollection filters);

        public abstract void SaveToFilters(IFilterCollection filters);

        public abstract string Title { get; }

        protected abstract void InternalLoadUiContent();

        public virtual void LoadUiContent()
        {
            // A second call throws, including after a postback, because the flag is restored in
            // LoadViewState.
            if (UiContentLoaded)
            {
                throw new InvalidOperationException("UI content can be loaded only once.");
            }

            InternalLoadUiContent();
            UiContentLoaded = true;
        }

        public bool UiContentLoaded { get; private set; }

        public void ChangeSubTitle(string subTitle)
        {
            OnSubTitleChanged(subTitle);
        }

        protected virtual void OnSubTitleChanged(string subTitle)
        {
            var handler = SubTitleChanged;
            if (handler != null)
            {
                handler(this, new TitleChangedEventArgs(subTitle));
            }
        }

        protected override void LoadViewState(object savedState)
        {
            base.LoadViewState(savedState);
            object loaded = ViewState["UiContentLoaded"];
            // The flag is read after base.LoadViewState has restored ViewState. A missing entry
            // counts as not loaded.
            UiContentLoaded = loaded != null && (bool)loaded;
        }

        protected override object SaveViewState()
        {
            // The flag is written before base.SaveViewState so that it is included in the saved
            // state.
            ViewState["UiContentLoaded"] = UiContentLoaded;
            return base.SaveViewState();
        }

        public virtual string ValidationJS
        {
            get { return string.Empty; }
        }
    }
}
