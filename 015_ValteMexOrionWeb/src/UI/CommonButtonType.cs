using System.Web;

namespace ValteMex.Orion.Web.UI
{
    //Don't change order of enum, correctly selected enum is known by number
    public enum CommonButtonType
    {
        /// <summary>
        /// The ordinal number identifies the selected button, so new members go at the end.
        /// </summary>
        CustomText,
        Submit,
        Next,
        Back,
        Cancel,
        Refresh,
        Finish,
        Import,
        Save,
        Ok,
        Done,
        Test,
        Delete,
        Edit,
        DiscoverNodes,
		AddDevice,
		Apply
    }
}
