using System;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// Container object storing information about the menu item for Orion Navigation menu.
    /// </summary>
    /// <seealso cref="MenuManager">Modules manager</seealso>
    public class MenuItem : IEquatable<MenuItem>
    {
        /// <summary>
        /// Local cache for Link Target
        /// </summary>
        private string _linkTarget;

        /// <summary>
        /// Local cache for the Title().
        /// </summary>
        private string _title;

        /// <summary>
        /// Local cache for the IsSystem parameter.
        /// </summary>
        private bool _system;

        /// <summary>
        /// Local cache for NewWindow parameter
        /// </summary>
        private bool _newWindow;

        /// <summary>
        /// Short description of the menu item.
        /// </summary>
        private string _description;

        /// <summary>
        /// Identity used by Equals; it never changes after construction.
        /// </summary>
        private int _menuItemID;

        public int MenuItemID
        {
            get { return _menuItemID; }
        }

        /// <summary>
        /// Short description of the menu item.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Gets and sets the property indicating, that the module should be opened in the new window.
        /// </summary>
        public bool OpenInNewWindow
        {
            get { return this._newWindow; }
            set { this._newWindow = value; }
        }

        /// <summary>
        /// Gets or sets IsSystem property. The IsSystem property indicates that this module is a part of the main navigation.
        /// The only one menu item can be set as system for each module.
        /// </summary>
        /// <remarks>
        /// 
        /// <para>
        /// The system items (module ancors) are indicated by underlined text on the
        /// navigation bar. More than one module anchors can be defined for each module
        /// in the navigation XML DB. One anchor must be marked as system. 
        /// </para>
        /// <para>
        /// Multi-module modules (the Orion and NetPerfmon modules) must define one anchor
        /// per sub-module.
        /// </para>
        /// 
        /// </remarks>
        public bool IsSystem
        {
            get { return _system; }
            set { _system = value; }
        }

        /// <summary>
        /// Gets or sets the title, that will be displayed in the navigation menu.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// Gets or sets a relative path to the module start page.
        /// </summary>
        public string LinkTarget
        {
            get { return _linkTarget; }
            set { _linkTarget = value; }
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        internal MenuItem(int itemID)
        {
            _menuItemID = itemID;
        }

        /// <summary>
        /// Creates an item with MenuItemID 0, so all such items compare equal to one another.
        /// </summary>
        internal MenuItem() //Should NEVER be used publically
        {
            _menuItemID = 0;
        }

        /// <summary>
        /// Two items are equal when their IDs match, whatever their titles or links. A null
        /// argument throws. GetHashCode and Equals(object) are not overridden, so hash-based
        /// collections do not use this rule.
        /// </summary>
        public bool Equals(MenuItem other)
        {
            return MenuItemID.Equals(other.MenuItemID);
        }
    } 
}
