/*
 * Starts and stops a scan for a hub, exposing its name and IP address.
 */
using System;

namespace Torbelix.Automation.Client
{
	public interface IHubResolver : IDisposable
	{
		string HubName { get; }
		string HubIpAddress { get; }
		void StartScan();
		void StopScan();
		void HookCompletedAction(Action hasFoundHubAction);
	}
}
