using System.Configuration;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common.Configuration
{
    /// <summary>
    /// The "sw.web.compression" section: &lt;rules&gt; of &lt;rule&gt; and &lt;exclusions&gt; of
    /// &lt;exclusion&gt;. The rules are kept in a config file of their own in the installation
    /// folder; web.config may add exclusions.
    /// </summary>
    public class WebCompressionSection : ConfigurationSection
    {
        [ConfigurationProperty("rules")]
        [ConfigurationCollection(typeof(WebCompressionRule), AddItemName = "rule")]
        public ElementCollection<WebCompressionRule> Rules
        {
            get { return (ElementCollection<WebCompressionRule>)this["rules"]; }
        }

        [ConfigurationProperty("exclusions")]
        [ConfigurationCollection(typeof(WebCompressionExclusion), AddItemName = "exclusion")]
        public ElementCollection<WebCompressionExclusion> Exclusions
        {
            get { return (ElementCollection<WebCompressionExclusion>)this["exclusions"]; }
        }

        public static string GetPersistentConfigFolder()
        {
            return OrionConfiguration.InstallPath;
        }

        public static string GetPersistentConfigFile()
        {
            return "WebCompression.config";
        }

        /// <summary>
        /// The rule of the name in the section; a rule that says nothing when the section or the
        /// rule is missing.
        /// </summary>
        public static WebCompressionRule GetRule(WebCompressionSection section, string name)
        {
            if (section != null)
                foreach (WebCompressionRule rule in section.Rules)
                    if (rule.Name == name)
                        return rule;
            return new WebCompressionRule(name);
        }

        /// <summary>
        /// A collection of configuration elements keyed by their key property.
        /// </summary>
        public class ElementCollection<T> : ConfigurationElementCollection where T : ConfigurationElement, new()
        {
            protected override ConfigurationElement CreateNewElement()
            {
                return new T();
            }

            protected override object GetElementKey(ConfigurationElement element)
            {
                var rule = element as WebCompressionRule;
                return rule != null ? rule.Name : ((WebCompressionExclusion)element).Url;
            }
        }
    }
}
