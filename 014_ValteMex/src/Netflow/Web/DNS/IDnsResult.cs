/*
 * Declares a resolved pair of IP address and host, with a ToString overload that takes a format.
 */
namespace ValteMex.Netflow.Web.DNS
{
	public interface IDnsResult
	{
		string IPAddress { get; }

		string Host { get; }

		string ToString(string format);
	}
}
