using Torbelix.Automation.Pcl.Common.Mqtt.Messages;
using System;
using System.Threading.Tasks;

namespace Torbelix.Automation.Client
{
	/// <summary>
	/// Broker client working with TorbelixMqttMessage payloads. Start takes the hub IP as the
	/// broker address.
	/// </summary>
	public interface IMqttClient
	{
		string Id { get; }		
		bool Start(string hubIp);
		Task<bool> StartAsync(string hubIp);
		bool Stop();
		Task<bool> StopAsync();
		void PublishMessage(string topic, TorbelixMqttMessage message);
		void PublishMessage(string topic, TorbelixMessageBase message);
		/// <summary>
		/// Registers one callback for incoming messages and one for connection loss.
		/// </summary>
		void HookActions(Action<TorbelixMqttMessage> onMessageRecived, Action onConnectionClosed);
		void UnhookActions();
		void SubscribeForMessages(params string[] topics);
		void UnsubscribeForMessages(params string[] topics);
	}
}
