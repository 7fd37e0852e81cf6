// Replacement for M2Mqtt (uPLibrary.Networking.M2Mqtt), which is not served: written for this
// project over MQTTnet. Only the MqttClient members the Android head (003) calls, synchronous as
// M2Mqtt's are, on MQTT 3.1.1 and port 1883 as M2Mqtt's defaults.
using System;
using System.Buffers;
using System.Linq;
using System.Threading.Tasks;
using MQTTnet;
using MQTTnet.Formatter;
using MQTTnet.Protocol;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace uPLibrary.Networking.M2Mqtt
{
    public class MqttClient
    {
        public const int MQTT_BROKER_DEFAULT_PORT = 1883;

        private readonly MqttClientFactory _factory = new MqttClientFactory();
        private readonly IMqttClient _client;
        private readonly string _brokerHostName;
        // Events are raised in order on a thread of their own, as M2Mqtt's dispatcher does, so a
        // handler may publish or disconnect without holding up MQTTnet's receive loop.
        private Task _dispatch = Task.CompletedTask;
        private readonly object _dispatchGate = new object();

        public delegate void MqttMsgPublishEventHandler(object sender, MqttMsgPublishEventArgs e);

        public delegate void ConnectionClosedEventHandler(object sender, EventArgs e);

        public event MqttMsgPublishEventHandler MqttMsgPublishReceived;

        public event ConnectionClosedEventHandler ConnectionClosed;

        public MqttClient(string brokerHostName)
        {
            _brokerHostName = brokerHostName;
            _client = _factory.CreateMqttClient();
            _client.ApplicationMessageReceivedAsync += e =>
            {
                var message = e.ApplicationMessage;
                Dispatch(() => MqttMsgPublishReceived?.Invoke(this, new MqttMsgPublishEventArgs(message.Topic, message.Payload.ToArray())));
                return Task.CompletedTask;
            };
            _client.DisconnectedAsync += e =>
            {
                if (e.ClientWasConnected)
                    Dispatch(() => ConnectionClosed?.Invoke(this, EventArgs.Empty));
                return Task.CompletedTask;
            };
        }

        public bool IsConnected => _client.IsConnected;

        /// <summary>The CONNACK return code: 0 when accepted. Throws when the broker can't be reached.</summary>
        public byte Connect(string clientId) => Connect(clientId, null, null);

        public byte Connect(string clientId, string username, string password)
        {
            var options = new MqttClientOptionsBuilder()
                .WithTcpServer(_brokerHostName, MQTT_BROKER_DEFAULT_PORT)
                .WithProtocolVersion(MqttProtocolVersion.V311)
                .WithClientId(clientId)
                .WithCleanSession()
                .WithKeepAlivePeriod(TimeSpan.FromSeconds(60))
                .WithTimeout(TimeSpan.FromSeconds(30));
            if (username != null)
                options = options.WithCredentials(username, password);
            var result = Run(() => _client.ConnectAsync(options.Build()));
            switch (result.ResultCode)
            {
                case MqttClientConnectResultCode.Success: return 0;
                case MqttClientConnectResultCode.UnsupportedProtocolVersion: return 1;
                case MqttClientConnectResultCode.ClientIdentifierNotValid: return 2;
                case MqttClientConnectResultCode.BadUserNameOrPassword: return 4;
                case MqttClientConnectResultCode.NotAuthorized: return 5;
                default: return 3;
            }
        }

        public void Disconnect() => Run(() => _client.DisconnectAsync());

        /// <summary>
        /// Blocks until the broker's SUBACK arrives. M2Mqtt's Subscribe instead puts the packet in
        /// its outgoing queue and returns the message id at once.
        /// </summary>
        public ushort Subscribe(string[] topics, byte[] qosLevels)
        {
            var options = _factory.CreateSubscribeOptionsBuilder();
            for (int i = 0; i < topics.Length; i++)
                options = options.WithTopicFilter(topics[i], (MqttQualityOfServiceLevel)qosLevels[i]);
            return Run(() => _client.SubscribeAsync(options.Build())).PacketIdentifier;
        }

        public ushort Unsubscribe(string[] topics)
        {
            var options = _factory.CreateUnsubscribeOptionsBuilder();
            foreach (var topic in topics)
                options = options.WithTopicFilter(topic);
            return Run(() => _client.UnsubscribeAsync(options.Build())).PacketIdentifier;
        }

        /// <summary>
        /// Waits until MQTTnet has sent the message and, at QoS 1 or 2, had it acknowledged,
        /// whereas M2Mqtt's Publish only queues it. A QoS 0 publish has no packet identifier in
        /// MQTTnet, so 0 comes back.
        /// </summary>
        public ushort Publish(string topic, byte[] message, byte qosLevel, bool retain)
        {
            var applicationMessage = new MqttApplicationMessageBuilder()
                .WithTopic(topic)
                .WithPayload(message)
                .WithQualityOfServiceLevel((MqttQualityOfServiceLevel)qosLevel)
                .WithRetainFlag(retain)
                .Build();
            return Run(() => _client.PublishAsync(applicationMessage)).PacketIdentifier ?? 0;
        }

        private void Dispatch(Action raise)
        {
            lock (_dispatchGate)
                _dispatch = _dispatch.ContinueWith(_ =>
                {
                    try { raise(); }
                    catch (Exception e) { Console.Error.WriteLine("M2Mqtt: event handler failed: " + e); }
                }, TaskScheduler.Default);
        }

        // Off the caller's SynchronizationContext, so that blocking the app's main thread on it
        // can't deadlock.
        private static T Run<T>(Func<Task<T>> operation) => Task.Run(operation).GetAwaiter().GetResult();

        private static void Run(Func<Task> operation) => Task.Run(operation).GetAwaiter().GetResult();
    }
}

namespace uPLibrary.Networking.M2Mqtt.Messages
{
    /// <summary>
    /// Carries only the topic and payload; M2Mqtt's class also gives the DUP flag, QoS level and
    /// retain flag.
    /// </summary>
    public class MqttMsgPublishEventArgs : EventArgs
    {
        public MqttMsgPublishEventArgs(string topic, byte[] message)
        {
            Topic = topic;
            Message = message;
        }

        public string Topic { get; }

        public byte[] Message { get; }
    }
}
