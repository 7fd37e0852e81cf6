/*
 * Multicast group address and port used for hub discovery.
 */
namespace Torbelix.Automation.Pcl.Common.Discovery
{
	public static class HubDiscoveryConstants
	{
		public const int MulticastPort	= 8503;
		public const string MulticastIp	= "239.192.0.3";

	}
}
