using System;
using System.Linq;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{ 
  /// <summary>
  /// This class represents a base configuration for discovery task. Its members are discovery engine Id, discovery
  /// profile Id and a collection of discovery plugin configurations.
  /// </summary>
  [Serializable]
  [DataContract(Namespace = CoreModelsSettings.OrionServiceNamespace, Name = "DiscoveryConfigurationBase")]
  public class DiscoveryConfigurationBase
  {
    /// <summary>
    /// Id in the discovery profile database table. This id should be set to null if this discovery configuration
    /// is not stored in the database.
    /// </summary>
    [DataMember]
    public int? ProfileId { get; set; }
    /// <summary>
    /// Id in the engines database table.
    /// </summary>
    [DataMember]
    public int EngineId { get; set; }
    /// <summary>
    /// Discovery plugin configurations storage.
    /// </summary>
    [DataMember]
    public DiscoveryPluginItems<DiscoveryPluginConfigurationBase> PluginConfigurations { get; set; }

    /// <summary>
    /// Gets a discovery plugin configuration of type T.
    /// </summary>
    public T GetDiscoveryPluginConfiguration<T>() where T: DiscoveryPluginConfigurationBase
    {
      // Filters with is, so a subclass of T also matches.
      var concreteConfiges = from DiscoveryPluginConfigurationBase c in this.PluginConfigurations
                           where c is T
                           select (T) c;

      if (concreteConfiges.Count() > 0)
      {
        // Returns the first match in collection order; null when none match.
        return concreteConfiges.First();
      }
      return null;
    }

    /// <summary>
    ///  Add a discovery plugin configuration.
    /// </summary>
    /// <param name="configuration">A discovery plugin configuration object.</param>
    public void AddDiscoveryPluginConfiguration(DiscoveryPluginConfigurationBase configuration)
    {
      // Throws NullReferenceException for a null configuration.
      Type currentType = configuration.GetType();
      foreach (DiscoveryPluginConfigurationBase pluginConfiguration in PluginConfigurations)
      {
        // Exact runtime type match only, so a subclass of an existing configuration type can still
        // be added.
        if (pluginConfiguration.GetType().Equals(configuration.GetType()))
          throw new Exception(string.Format("Plugin configuration of type {0} is already contained in discovery configuration.", currentType));
      }

      PluginConfigurations.Add(configuration);
    }
    public DiscoveryConfigurationBase()
    {
      // Starts at null, so a new configuration reads as unsaved.
      ProfileId = null;
      EngineId = 0;
      PluginConfigurations = new DiscoveryPluginItems<DiscoveryPluginConfigurationBase>();
    }
  }
}
