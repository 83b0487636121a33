/*
 * Declares read-only size, block, rotation and keep-alive settings that a cache block exposes
 * through its Setting property.
 */
namespace ValteMex.Netflow.Web.DNS
{
	public interface ICacheBlockSetting
	{
		int MaxSize{get;}
		int MaxBlocks { get; }
		int RotationInterval{get;}
		int BlockInitialSize { get; }
		bool KeepAliveOnHit { get; }
	}
}
