/*
 * Declares a filter editor that works with a tracker. It exposes a title, a filter type, lookup of
 * a value by key, and getting and setting of the current key-value pair. It also changes its
 * subtitle, shows asynchronous error messages, and adds its text boxes to a caller-supplied list
 * for Enter-key registration.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ValteMex.Netflow.Web.UI.TrafficViewBuilder
{
	public interface ITvbFilterEditorWithTracker
	{
		string Title { get; }

		Type GetFilterType();

		string GetValueForKey(string key);

		void ChangeSubTitle(string subTitle);

		void ShowAsyncErrorMessage(string message);

		KeyValuePair<string, string> GetCurrentKeyAndValue();

		void SetCurrentKeyAndValue(KeyValuePair<string, string> keyVal);

		void GetTextBoxesToRegisterEnterKey(List<WebControl> textBoxes);
	}
}
