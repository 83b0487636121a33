/*
 * Declares a loading display with cancel and cancel-all events, a report width, added styles and
 * an optional progress bar.
 */
using System;

namespace ValteMex.Netflow.Web.UI
{
	public interface ILoadingUI
	{
		void SetCancelled();

		event EventHandler Cancel;
		event EventHandler CancelAll;

		int ReportWidth
		{
			get;
			set;
		}

		void AddStyle(string key, string value);

		void EnableProgressbar(bool enable, float percent);
	}
}
