/*
 * Holds the position, name, id and account id of one tab, optionally with its menu bar; neither
 * constructor sets IsDefault.
 */
using System;
using System.Web;

namespace ValteMex.Orion.Web
{
    public class Tab
    {
        public Tab( int position, string name, int id, string accountId )
        {
            TabPosition = position;
            TabName = name;
            TabId = id;
            AccountId = accountId;
        }

	    public Tab( int position, string name, int id, string accountId, MenuBar menuBar )
        {
            TabPosition = position;
            TabName = name;
            TabId = id;
            AccountId = accountId;
            TabMenuBar = menuBar;
        }

        public ValteMex.Orion.Web.MenuBar TabMenuBar { get; set; }
        public int TabPosition { get; set; }
        public string TabName { get; set; }
        public int TabId { get; set; }
        public bool IsDefault { get; set; }

        public string AccountId { get; set; }

        /// <summary>
        /// Always returns the same fixed folder path, and any assignment is ignored.
        /// </summary>
        [Obsolete( "Now obsolete due to tabs using text, not images" )]
        public string TabImageAppPath { get { return "/Orion/images/NavigationItems/"; } set { } }
    }
}
