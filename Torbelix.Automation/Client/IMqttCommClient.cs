/*
 * Broker client contract that exchanges DeviceMessageBase payloads. Start and StartAsync take a
 * broker address, optionally with a user name and password, and IsConnected reports the link
 * state. Callbacks are hooked either for a closed connection alone or together with incoming
 * messages, and topics are subscribed or unsubscribed as a variable list.
 */
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using System;
using System.Threading.Tasks;

namespace Torbelix.Automation.Client
{
	public interface IMqttCommClient
	{
		string Id { get; }	
        bool IsConnected { get; }
		bool Start(string brokerAddress);
        bool Start(string brokerAddress, string userName, string password);
		Task<bool> StartAsync(string brokerAddress);
        Task<bool> StartAsync(string brokerAddress, string userName, string password);
		bool Stop();
		Task<bool> StopAsync();
		void PublishMessage(string topic, DeviceMessageBase message);
		void HookActions(Action onConnectionClosed);
        void HookActions(Action<DeviceMessageBase> onMessageRecived, Action onConnectionClosed);
		void UnhookActions();
		void SubscribeForMessages(params string[] topics);
		void UnsubscribeForMessages(params string[] topics);
	}
}
