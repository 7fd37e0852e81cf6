/*
 * Reports the Wi-Fi state and whether a hub answers at an IP and port.
 */
using System.Threading.Tasks;
namespace Torbelix.Automation.Client
{
	public interface INetworkInfoService
	{
		bool IsWifiEnabled { get; }
		bool IsWifiConnected { get; }
		Task<bool> IsHubReachable(string ip, int port);	
	}
}
