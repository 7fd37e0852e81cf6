/*
 * A single shared MQTT bridge between the app and devices, reached through the hub. One client
 * subscribes to device-to-client topics and receives messages, and a second client publishes
 * commands on client-to-device topics. Start must run before anything is received, and it also
 * sets the clientId that outgoing messages carry. Registration replies addressed to this client
 * are saved to App.Database, and all other incoming messages are forwarded through
 * MqttMsgReceived. When the subscriber's connection closes, the service restarts against the last
 * hub IP and then raises ConnectionClosed.
 */
using Torbelix.Automation.Client;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Pcl.Common.IR.STB;
using Torbelix.Automation.Pcl.Common.Models;
using Torbelix.Automation.Pcl.Common.Mqtt.Messages;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Torbelix.Automation.Mobile.Client.Communication
{
    public class LocalCommunicationService
    {
        /// <summary>
        /// Created on first access of Instance and shared from then on.
        /// </summary>
        static LocalCommunicationService _instance;

        IMqttClient mqttSubClient;
        IMqttClient mqttPubClient;
        string clientId;
        string _hubIp;

        public static LocalCommunicationService Instance { get { return _instance ?? (_instance = new LocalCommunicationService()); } }

        /// <summary>
        /// NewInstance gives two separate clients, so the subscribe and publish connections are
        /// independent.
        /// </summary>
        private LocalCommunicationService()
        {
            mqttSubClient = DependencyService.Get<IMqttClient>(DependencyFetchTarget.NewInstance);
            mqttPubClient = DependencyService.Get<IMqttClient>(DependencyFetchTarget.NewInstance);
        }

        public event EventHandler ConnectionClosed;
        public event EventHandler<TorbelixMqttMessage> MqttMsgReceived;

        /// <summary>
        /// A fresh clientId is generated on every Start, including restarts from
        /// OnConnectionClosed. After a restart, replies addressed to the earlier id no longer
        /// match. Always returns true; exceptions from the clients propagate to the caller.
        /// </summary>
        public bool Start(string hubIp)
        {
            _hubIp = hubIp;
            clientId = Guid.NewGuid().ToString();
            mqttPubClient.Start(hubIp);
            mqttSubClient.Start(hubIp);
            // These topics must stay identical to the ones Stop unsubscribes.
            mqttSubClient.SubscribeForMessages("d2dc/device/register", "d2dc/device/point/stateinfo", "d2dc/device/info");
            mqttSubClient.HookActions(OnMessageReceived, OnConnectionClosed);
            return true;
        }

        /// <summary>
        /// Handlers are unhooked before teardown so that no callbacks arrive while the clients
        /// stop.
        /// </summary>
        public bool Stop()
        {
            mqttPubClient.UnhookActions();
            mqttSubClient.UnhookActions();
            mqttSubClient.UnsubscribeForMessages("d2dc/device/register", "d2dc/device/point/stateinfo", "d2dc/device/info");
            mqttSubClient.Stop();
            mqttPubClient.Stop();
            return true;
        }

        public void OnMessageReceived(TorbelixMqttMessage message)
        {
            if (message.MessageType == TorbelixMqttMessageType.DeviceRegReplied)
            {
                var device = message.Device;       

                if (device == null)
                    return;

                // Ids are compared after trimming and upper-casing, so " abc " matches "ABC". A
                // registration reply that fails this check or has no Device is dropped and not
                // forwarded.
                if (message.DestinationId == null || message.DestinationId.Trim().ToUpperInvariant() != clientId.Trim().ToUpperInvariant())
                    return;
                
                // The database save and the alert run on the UI thread. The alert appears only
                // when SaveDevice returns true and a MainPage exists.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (App.Database.SaveDevice(device))
                    {
                        if(App.Current.MainPage != null)
                            await App.Current.MainPage.DisplayAlert("Torbelix Smart Home", "Devices restored successfully.", "Ok");
                    }

                });
                
            }
            else
                MqttMsgReceived?.Invoke(this, message);
        }

        public void OnConnectionClosed()
        {
            // Failures during the restart are swallowed, so ConnectionClosed is raised whether or
            // not reconnection worked.
            try
            {
                this.Stop();
                this.Start(_hubIp);
            }
            catch
            {

            }
            ConnectionClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sends one on/off point command, with the point type taken from the model.
        /// </summary>
        public void SetOnOffCommand(DevicePointModel model)
        {
            if (mqttPubClient == null)
                return;

            var message = new TorbelixMqttMessage
            {
                MessageId = Guid.NewGuid().ToString(),
                MessageType = TorbelixMqttMessageType.DeviceCommand,
                Device = new DeviceInfo
                {
                    HostName = model.DeviceName,
                    PointInfos = new List<DevicePointInfo> { new DevicePointInfo{ DeviceName = model.DeviceName, Pin = model.Pin, State = model.State, IsActive = true, PointType = model.PointType} }
                }  
            };

            PublishMessage("dc2d/device/command", message);
        }

        /// <summary>
        /// Unlike SetOnOffCommand, this sets PointType to Dimmer and sends DimmerSteps instead of
        /// State.
        /// </summary>
        public void SetDimmerCommand(DevicePointModel model)
        {
            if (mqttPubClient == null)
                return;

            var message = new TorbelixMqttMessage
            {
                MessageId = Guid.NewGuid().ToString(),
                MessageType = TorbelixMqttMessageType.DeviceCommand,
                Device = new DeviceInfo
                {
                    HostName = model.DeviceName,
                    PointInfos = new List<DevicePointInfo> { new DevicePointInfo{PointType= DevicePointType.Dimmer, DeviceName = model.DeviceName, Pin = model.Pin, DimmerSteps = model.DimmerSteps, IsActive = true } }
                }
            };

            PublishMessage("dc2d/device/command", message);
        }

        /// <summary>
        /// The reply's DestinationId is matched against this clientId in OnMessageReceived.
        /// </summary>
        public void SendDeviceRegRequest()
        {
            if (mqttPubClient == null)
                return;

            var message = new TorbelixMqttMessage
            {
                MessageType = TorbelixMqttMessageType.DeviceRegRequested,
                ClientId = clientId
            };

            PublishMessage("dc2d/device/register", message);
        }

        /// <summary>
        /// Publishes one request per device, each addressed by the device's UniqueId; an empty
        /// sequence publishes nothing.
        /// </summary>
        public void SendRoomDevicesInfoRequest(IEnumerable<DeviceModel> devices)
        {
            if (mqttPubClient == null)
                return;

            foreach (var d in devices)
            {
                var message = new TorbelixMqttMessage
                {
                    ClientId = clientId,
                    DestinationId = d.UniqueId,
                    MessageType = TorbelixMqttMessageType.DeviceInfoRequested
                };

                PublishMessage("dc2d/device/info", message);
            }    
        }

        public void PublishMessage(string topic, TorbelixMqttMessage message)
        {
            if (mqttPubClient == null)
                return;

            mqttPubClient.PublishMessage(topic, message);
        }

        /// <summary>
        /// Sends the raw IR code array, protocol and bit length to one device on the command topic.
        /// </summary>
        public void SendIrCode(uint[] code, StbIRProtocolType protocol, string deviceUniqueId, int bitLength)
        {
            if (mqttPubClient == null)
                return;

            var message = new TorbelixEspIrMessage
            {
                ClientId = clientId,
                DestinationId = deviceUniqueId,
                Code = code,
                Protocol = protocol,
                MessageType = TorbelixMqttMessageType.DeviceCommand,
                Bits = bitLength
            };

            
            mqttPubClient.PublishMessage("dc2d/device/command", message);
        }
    }
}
