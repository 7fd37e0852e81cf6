/*
 * Communication contract that starts and stops against a server address. It raises events when the
 * connection closes or a TorbelixMqttMessage arrives, and it sends on/off and dimmer commands for
 * a device point.
 */
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Pcl.Common.Mqtt.Messages;
using System;
using System.Threading.Tasks;

namespace Torbelix.Automation.Mobile.Client.Communication
{
    public interface ICommunicationService
	{
		bool Start(string server);
        Task<bool> StartAsync(string server);
		bool Stop();
        Task<bool> StopAsync();
		event EventHandler ConnectionClosed;
		event EventHandler<TorbelixMqttMessage> MqttMsgReceived;

        void SetOnOffCommand(DevicePointModel model);
        void SetDimmerCommand(DevicePointModel model);
    }
}
