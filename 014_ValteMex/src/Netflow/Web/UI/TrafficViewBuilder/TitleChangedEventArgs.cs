/*
 * Carries the new subtitle to SubTitleChanged handlers; it is read-only after construction.
 */
using System;

namespace ValteMex.Netflow.Web.UI.TrafficViewBuilder
{
    public class TitleChangedEventArgs : EventArgs
    {
        public TitleChangedEventArgs(string subTitle)
        {
            SubTitle = subTitle;
        }

        public string SubTitle { get; private set; }
    }
}
