/*
 * Reports the current engine's identity and looks up engine IP addresses.
 */
namespace ValteMex.Orion.NetFlow.Interfaces
{
	public interface IEngineHelper
	{
		bool IsThisMainEngine { get; }
      string PrimaryEngineIP { get; }
      int CurrentEngineID { get; }
      string GetEngineIp(int engineId);
	}
}
