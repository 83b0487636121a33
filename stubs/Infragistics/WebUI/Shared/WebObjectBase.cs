// Stand-in for the Infragistics.WebUI type WebObjectBase (third-party, not available).
namespace Infragistics.WebUI.Shared
{
	using System.Web.UI;

	/// <summary>A settings object of a web control, kept in view state.</summary>
	public abstract class WebObjectBase : IStateManager
	{
		private readonly StateBag _viewState = new StateBag();

		protected WebObjectBase(object owner, bool trackViewState)
		{
			if (trackViewState)
				((IStateManager)_viewState).TrackViewState();
		}

		/// <summary>True while nothing is set.</summary>
		public virtual bool IsEmpty
		{
			get { return _viewState.Count == 0; }
		}

		protected string GetValue(string key, string defaultValue)
		{
			object value = _viewState[key];
			return value == null ? defaultValue : (string)value;
		}

		bool IStateManager.IsTrackingViewState
		{
			get { return ((IStateManager)_viewState).IsTrackingViewState; }
		}

		void IStateManager.LoadViewState(object state)
		{
			((IStateManager)_viewState).LoadViewState(state);
		}

		object IStateManager.SaveViewState()
		{
			return ((IStateManager)_viewState).SaveViewState();
		}

		void IStateManager.TrackViewState()
		{
			((IStateManager)_viewState).TrackViewState();
		}
	}
}
