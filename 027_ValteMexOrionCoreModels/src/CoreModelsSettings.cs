/*
 * Holds the XML namespace string that the models' data contracts use.
 */
namespace ValteMex.Orion.Core.Models
{
  public static class CoreModelsSettings
  {
    public const string OrionServiceNamespace = "http://schemas.valtemex.com/2008/Orion";
  }
}
