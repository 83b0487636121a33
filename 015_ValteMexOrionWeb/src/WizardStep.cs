namespace ValteMex.Orion.Web
{
    using System;

    /// <summary>
    /// Serializable so steps can be kept in session or view state.
    /// </summary>
    [Serializable]
    public class WizardStep : IComparable<WizardStep>
    {
        #region Member Variables

        private string _name;
        private string _url;
        private string _showRule;
        private string _indicatorImage;
        private string _indicatorActiveImage;
        private bool _isPluginStep;
        private String _userControlPath;
        private bool _active;

        #endregion


        #region Constructors

        /// <summary>
        /// Only the name, URL and show rule are set here. Order defaults to zero until it is set.
        /// </summary>
        public WizardStep( string name, string url, string showrule ) 
        {
            _name = name;
            _url = url;
            _showRule = showrule;

        }

        public WizardStep()
        { }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public String Name 
        { 
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>The URL.</value>
        public String Url
        {
            get { return _url; }
            set { _url = value; }
        }

        /// <summary>
        /// Gets or sets the show rule.
        /// </summary>
        /// <value>The show rule.</value>
        public String ShowRule
        {
            get { return _showRule; }
            set { _showRule = value; }
        }

        [Obsolete("Wizard steps should now be text based. Define a title, drop the image.")]
        public String IndicatorImage
        {
            get { return _indicatorImage; }
            set { _indicatorImage = value; }
        }

        [Obsolete("Wizard steps should now be text based. Define a title, drop the image.")]
        public String IndicatorActiveImage
        {
            get { return _indicatorActiveImage; }
            set { _indicatorActiveImage = value; }
        }

        /// <summary>
        /// Determines if this step was specified from a wizard plugin
        /// </summary>
        /// <value><c>true</c> if this instance is plugin step; otherwise, <c>false</c>.</value>
        public bool IsPluginStep 
        {
            get { return _isPluginStep; }
            set { _isPluginStep = value; }
        }

        /// <summary>
        /// Gets or sets user control path
        /// </summary>
        public String UserControlPath
        {
            get { return _userControlPath; }
            set { _userControlPath = value; }
        }

        /// <summary>
        /// Determines whether this instance is active (used for the Header Image Rendering).
        /// </summary>
        /// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
        public bool Active
        {
            get { return _active; }
            set { _active = value; } 
        }

        /// <summary>
        /// Gets or sets a Title of the Wizard step
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the order of the Wizard Step
        /// </summary>
        public int Order { get; set; }
 

        #endregion

        #region IComparable Members

        public override bool Equals(object obj)
        {
            // Two steps are equal when their names match without regard to case. Order, URL and
            // the other fields are ignored.
            if (!(obj is WizardStep))
                return false;
            // This throws if either step's Name is null.
            return ((WizardStep) obj).Name.Equals(Name, StringComparison.InvariantCultureIgnoreCase);
        }

        public override int GetHashCode()
        {
            // This also throws when Name is null.
            return Name.GetHashCode();
        }

        /// <summary>
        /// Sorting uses Order alone, so steps with the same Order compare as equal even when their
        /// names differ. A null other throws.
        /// </summary>
        public int CompareTo(WizardStep other)
        {
            return Order.CompareTo(other.Order);
        }

        #endregion
    }
}
