/*
 * Has the same broker wrapper shape as MqttCommClientService but carries TorbelixMqttMessage
 * objects serialised with SerialisationUtility. Start creates and connects a client with event
 * handlers attached. Incoming payloads are deserialised and passed to the hooked message action,
 * and a broken connection calls the hooked close action. Subscribe, unsubscribe and publish do
 * nothing unless a client exists and is connected.
 */
using Torbelix.Automation.Pcl.Common.Mqtt.Messages;
using System;
using System.Threading.Tasks;
using uPLibrary.Networking.M2Mqtt;
[assembly: Xamarin.Forms.Dependency(typeof(Torbelix.Automation.Client.Droid.MqttCommunicationService))]

namespace Torbelix.Automation.Client.Droid
{
    /// <summary>
    /// Broker client for TorbelixMqttMessage traffic; unlike MqttCommClientService it uses QoS 0
    /// (at most once) throughout.
    /// </summary>
    public class MqttCommunicationService : IMqttClient
    {
        MqttClient mqttClient;

        private Action<TorbelixMqttMessage> _onMessageRecived;
        private Action _onConnectionClosed;

        public MqttCommunicationService()
        {
            // Not used as the MQTT client id; each connect sends a fresh GUID instead.
            Id = Guid.NewGuid().ToString();
        }

        public string Id { get; private set; }

        /// <summary>
        /// Returns false for a blank address or a failed or refused connect; each call replaces the
        /// existing client.
        /// </summary>
        public bool Start(string hubIP)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(hubIP))
                {
                    mqttClient = new MqttClient(hubIP);
                    // Handlers attach before Connect, so nothing raised during or right after
                    // connecting is lost.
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

        public async Task<bool> StartAsync(string hubIp)
        {
            // Runs the blocking connect on a thread-pool thread and gives the same bool as Start.
            return await Task.Run(() => Start(hubIp));
        }

        private string GetHubIp()
        {
            return HubUtility.GetHubIp(5000);
        }

        public bool Stop()
        {
            if (mqttClient != null)
            {
                // Detaching first keeps a deliberate disconnect from reaching the close action.
                // Disconnect errors are ignored, the client is dropped, and the result is always
                // true, even when nothing was started.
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
                return;

            if (topics == null || topics.Length == 0)
                return;

            // Builds a parallel array of QoS levels, one per topic, as Subscribe expects; two
            // topics give [0, 0].
            var qosLevels = new System.Collections.Generic.List<byte>();
            foreach (var item in topics)
            {
                qosLevels.Add(0);
            }

            mqttClient.Subscribe(topics, qosLevels.ToArray());
        }

        public void UnsubscribeForMessages(params string[] topics)
        {
            if (mqttClient == null || !mqttClient.IsConnected)
                return;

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
                // Deserialised and passed on synchronously, on the thread that raised the
                // library's event.
                var message = SerialisationUtility.ToTorbelixMqttMessage(e.Message);
                OnMessageReceived(message);
            }
        }

        private void OnMqttConnectionClosed(object sender, EventArgs e)
        {
            OnConnectionClosed();
        }

        public void PublishMessage(string topic, TorbelixMqttMessage message)
        {
            if (IsConnected)
            {
                var bytes = SerialisationUtility.ToBytes(message);
                // With QoS 0 and retain false, the message is sent at most once and not kept by
                // the broker for later subscribers. It is dropped without notice when not
                // connected.
                mqttClient.Publish(topic, bytes, 0, false);
            }
        }

        public void HookActions(Action<TorbelixMqttMessage> onMessageRecived, Action onConnectionClosed)
        {
            _onMessageRecived = onMessageRecived;
            // Both actions are replaced together; passing null for one clears it.
            _onConnectionClosed = onConnectionClosed;
        }

        private void OnMessageReceived(TorbelixMqttMessage message)
        {
            _onMessageRecived?.Invoke(message);
        }

        private void OnConnectionClosed()
        {
            _onConnectionClosed?.Invoke();
        }

        /// <summary>
        /// After this, messages and closes still arrive from the client but reach no action.
        /// </summary>
        public void UnhookActions()
        {
            _onMessageRecived = null;
            _onConnectionClosed = null;
        }

        /// <summary>
        /// Overload for the base message type; the explicit generic argument serialises it as
        /// TorbelixMessageBase.
        /// </summary>
        public void PublishMessage(string topic, TorbelixMessageBase message)
        {
            if (IsConnected)
            {
                var bytes = SerialisationUtility.ToBytes<TorbelixMessageBase>(message);
                mqttClient.Publish(topic, bytes, 0, false);
            }
        }
    }
}
