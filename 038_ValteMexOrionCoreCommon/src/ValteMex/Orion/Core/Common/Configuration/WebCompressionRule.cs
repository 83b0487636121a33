using System.Configuration;

namespace ValteMex.Orion.Core.Common.Configuration
{
    /// <summary>
    /// Whether one kind of compression ("static.IIS6", "dynamic.IIS6") is on:
    /// &lt;rule name="..." enable="true|false" /&gt;.
    /// </summary>
    public class WebCompressionRule : ConfigurationElement
    {
        public WebCompressionRule()
        {
        }

        public WebCompressionRule(string name)
        {
            this["name"] = name;
        }

        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)this["name"]; }
        }

        /// <summary>
        /// Null when the rule does not say.
        /// </summary>
        public bool? Enable
        {
            get
            {
                bool value;
                return bool.TryParse((string)this["enable"], out value) ? value : (bool?)null;
            }
        }

        [ConfigurationProperty("enable")]
        private string EnableText
        {
            get { return (string)this["enable"]; }
        }

        /// <summary>
        /// "XML" gives the rule as its element; anything else its name.
        /// </summary>
        public string ToString(string format)
        {
            if (format != "XML")
                return Name;
            return Enable.HasValue
                ? string.Format("<rule name=\"{0}\" enable=\"{1}\" />", Name, Enable.Value.ToString().ToLowerInvariant())
                : string.Format("<rule name=\"{0}\" />", Name);
        }
    }
}
