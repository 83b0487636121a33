using System.Configuration;

namespace ValteMex.Orion.Core.Common.Configuration
{
    /// <summary>
    /// A url that is never compressed: &lt;exclusion url="..." /&gt;.
    /// </summary>
    public class WebCompressionExclusion : ConfigurationElement
    {
        [ConfigurationProperty("url", IsRequired = true, IsKey = true)]
        public string Url
        {
            get { return (string)this["url"]; }
        }
    }
}
