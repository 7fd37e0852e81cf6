/*
 * Wraps an M2Mqtt client for DeviceMessageBase traffic with a broker. Start connects and attaches
 * two event handlers. Incoming payloads become DeviceMessageBase objects and go to the action
 * given to HookActions, and a dropped connection calls the close action. Subscribe, unsubscribe
 * and publish do nothing while no connected client exists, and Stop detaches the handlers before
 * disconnecting. Messages that arrive with no action hooked are dropped, so call HookActions
 * before Start if none may be missed.
 */
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using System;
using System.Threading.Tasks;
using uPLibrary.Networking.M2Mqtt;
[assembly: Xamarin.Forms.Dependency(typeof(Torbelix.Automation.Client.Droid.MqttCommClientService))]

namespace Torbelix.Automation.Client.Droid
{
    public class MqttCommClientService : IMqttCommClient
    {
        MqttClient mqttClient;

        private Action<DeviceMessageBase> _onMessageRecived;
        private Action _onConnectionClosed;

        public MqttCommClientService()
        {
            // Id identifies this instance only. Each connect below sends its own fresh GUID as the
            // MQTT client id, so the broker sees a new client on every Start.
            Id = Guid.NewGuid().ToString();
        }
        public string Id { get; private set; }

        /// <summary>
        /// Returns false for a blank address, any failure while connecting or a refused connect;
        /// true means the broker accepted the connect.
        /// </summary>
        public bool Start(string brokerAddress)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(brokerAddress))
                {
                    mqttClient = new MqttClient(brokerAddress);
                    // Handlers are attached before Connect, so a message or close that arrives
                    // right after connecting is not missed.
                    mqttClient.ConnectionClosed += OnMqttConnectionClosed;
                    mqttClient.MqttMsgPublishReceived += OnMessageReceived;
                    mqttClient.Connect(Guid.NewGuid().ToString());

                    return mqttClient.IsConnected;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> StartAsync(string brokerAddress)
        {
            // Task.Run moves the blocking connect onto a thread-pool thread, so an awaiting UI
            // thread stays responsive.
            return await Task.Run(() => Start(brokerAddress));
        }

        public bool Start(string brokerAddress, string userName, string password)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(brokerAddress))
                {
                    mqttClient = new MqttClient(brokerAddress);
                    mqttClient.ConnectionClosed += OnMqttConnectionClosed;
                    mqttClient.MqttMsgPublishReceived += OnMessageReceived;
                    mqttClient.Connect(Guid.NewGuid().ToString(), userName, password);

                    return mqttClient.IsConnected;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> StartAsync(string brokerAddress, string userName, string password)
        {
            return await Task.Run(() => Start(brokerAddress, userName, password));
        }

        private string GetHubIp()
        {
            return HubUtility.GetHubIp(5000);
        }

        public bool Stop()
        {
            if (mqttClient != null)
            {
                // Handlers come off before Disconnect, so a deliberate stop does not call the
                // close action. A failing disconnect is ignored, the client is dropped anyway, and
                // Stop always returns true.
                mqttClient.ConnectionClosed -= OnMqttConnectionClosed;
                mqttClient.MqttMsgPublishReceived -= OnMessageReceived;
                try
                {
                    if (mqttClient.IsConnected)
                        mqttClient.Disconnect();
                }
                catch
                {

                }
                mqttClient = null;
            }
            return true;
        }

        public async Task<bool> StopAsync()
        {
            return await Task.Run(() => Stop());
        }

        public void SubscribeForMessages(params string[] topics)
        {
            if (mqttClient == null || !mqttClient.IsConnected)
            {
                return;
            }


            if (topics == null || topics.Length == 0)
                return;

            // One QoS byte per topic, in the same order; three topics give the array [2, 2, 2].
            var qosLevels = new System.Collections.Generic.List<byte>();
            foreach (var item in topics)
            {
                qosLevels.Add(2); //ExactlyOnce
            }

            mqttClient.Subscribe(topics, qosLevels.ToArray());
        }

        public void UnsubscribeForMessages(params string[] topics)
        {
            if (mqttClient == null || !mqttClient.IsConnected)
            {
                return;
            }


            if (topics == null || topics.Length == 0)
                return;

            mqttClient.Unsubscribe(topics);
        }

        public bool IsConnected
        {
            get
            {
                return mqttClient != null && mqttClient.IsConnected;
            }
        }

        private void OnMessageReceived(object sender, uPLibrary.Networking.M2Mqtt.Messages.MqttMsgPublishEventArgs e)
        {
            if (e.Message != null)
            {
                // The message is handed on synchronously, on the thread that raised the library's
                // event.
                var message = MessageSerialisationUtility.ToDeviceMessageBase(e.Message);
                OnMessageReceived(message);
            }
        }

        private void OnMqttConnectionClosed(object sender, EventArgs e)
        {
            OnConnectionClosed();
        }

        public void PublishMessage(string topic, DeviceMessageBase message)
        {
            if (IsConnected)
            {
                var bytes = MessageSerialisationUtility.ToBytes(message);
                // The last argument is the retain flag; false means the broker keeps no copy for
                // subscribers that join later. When not connected, the message is dropped without
                // notice.
                mqttClient.Publish(topic, bytes, 2, false); //ExactlyOnce
            }
        }

        public void HookActions(Action<DeviceMessageBase> onMessageRecived, Action onConnectionClosed)
        {
            _onMessageRecived = onMessageRecived;
            _onConnectionClosed = onConnectionClosed;
        }

        /// <summary>
        /// Replaces only the close action; a message action set earlier stays hooked.
        /// </summary>
        public void HookActions(Action onConnectionClosed)
        {
            _onConnectionClosed = onConnectionClosed;
        }

        private void OnMessageReceived(DeviceMessageBase message)
        {
            _onMessageRecived?.Invoke(message);
        }

        private void OnConnectionClosed()
        {
            _onConnectionClosed?.Invoke();
        }

        public void UnhookActions()
        {
            // Clears both actions while the connection stays open, so later messages and closes
            // are dropped here.
            _onMessageRecived = null;
            _onConnectionClosed = null;
        }
    }
}
