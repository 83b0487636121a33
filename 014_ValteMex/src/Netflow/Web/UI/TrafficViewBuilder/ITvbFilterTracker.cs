/*
 * Declares a filter tracker with a settable exclude option and maximum filter count. It is told
 * when its editor is initialized, exposes that editor, loads its UI content, and moves filters to
 * and from a filter collection. It also toggles a loading image and returns the current filter.
 */
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Web.UI.TrafficViewBuilder
{
	public interface ITvbFilterTracker
	{
		bool EnableExcludeOption { get; set; }
		int MaxFiltersCount { get; set; }
		void FilterEditorInitialized(ITvbFilterEditorWithTracker filterEditor);

		ITvbFilterEditorWithTracker FilterEditor { get; }

		void LoadUiContent();

		void LoadFromFilters(IFilterCollection filters);

		void SaveToFilters(IFilterCollection filters);

		void SetLoadingVisible(bool isLoadingImageVisible);

		INetflowFilter GetCurrentFilter();
	}
}
