/*
 * Base for user controls that edit one profile property. Subclasses supply the edited value
 * through PropertyValue, while the property's name and group are plain strings for the hosting
 * page to set.
 */
namespace ValteMex.Orion.Web.UI
{
    public abstract class ProfilePropEditUserControl : System.Web.UI.UserControl
    {
        private string _propertyName;
        private string _propertyGroupName;
        
        abstract public string PropertyValue { get; set; }
       
        public string PropertyName
        {
            get { return this._propertyName; }
            set { this._propertyName = value; }
        }

        public string PropertyGroupName
        {
            get { return _propertyGroupName; }
            set { _propertyGroupName = value; }
        }

    }
}
