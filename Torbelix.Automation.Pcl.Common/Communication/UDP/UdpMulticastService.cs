using Torbelix.Automation.Pcl.Common.Communication.Messages;
using Sockets.Plugin;
using Sockets.Plugin.Abstractions;
using System;
using System.Threading.Tasks;

namespace Torbelix.Automation.Pcl.Common.Communication.UDP
{
    /// <summary>
    /// Sends and receives device messages over UDP multicast. Only one socket is open at a time,
    /// and Stop always releases it.
    /// </summary>
    public class UdpMulticastService
    {
        #region Private Member Variables

        private UdpSocketMulticastClient socketClient;
        private string clientId;
        private string multicastAddress;
        private int port;

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores the settings; no socket is opened until Start is called.
        /// </summary>
        public UdpMulticastService(string multicastAddress, int port)
        {
            this.multicastAddress = multicastAddress;
            this.port = port;
        }

        #endregion

        #region Public Events

        public event EventHandler<DeviceMessageBase> MessageReceived;

        #endregion

        private void RaiseMessageReceived(DeviceMessageBase message)
        {
            if (MessageReceived != null)
            {
                MessageReceived(this, message);
            }
        }

        /// <summary>
        /// This reports only that a socket object exists. HasStarted is the flag that confirms the
        /// group join succeeded.
        /// </summary>
        public bool IsAlive
        {
            get
            {
                return socketClient != null;
            }
        }

        public bool HasStarted { get; private set; }


        /// <summary>
        /// Starting this service will allow you to send and receive message to and from all devices on the
        /// local network.
        /// At the time of start UDP Multicast client will join the multicast group specified at di operator.
        /// </summary>
        /// <returns></returns>
        public async Task Start()
        {
            try
            {
                // A new client id is generated on every start, including a restart.
                clientId = Guid.NewGuid().ToString();
                socketClient = new UdpSocketMulticastClient();
                // TTL 5 limits how many router hops a multicast packet can cross before it is
                // dropped.
                socketClient.TTL = 5;
                socketClient.MessageReceived += OnUdpMessageReceived;
                // Any failure while joining falls through to Stop, which clears the socket. Start
                // therefore never throws, and the caller has to check HasStarted to learn whether
                // the join worked.
                await socketClient.JoinMulticastGroupAsync(multicastAddress, port);

                HasStarted = true;
            }
            catch (Exception)
            {
                // Releases the partly set-up client so that IsAlive and HasStarted both read
                // false.
                Stop();
            }

        }

        public void Stop()
        {
            try
            {
                if (socketClient != null)
                {
                    // The handler is unsubscribed before disposal so that a late packet cannot
                    // raise MessageReceived on a disposed client.
                    socketClient.MessageReceived -= OnUdpMessageReceived;
                    socketClient.Dispose();
                    socketClient = null;
                }
            }
            catch {}

            // This is reached even if disposal throws, so the service always ends up marked as
            // stopped.
            HasStarted = false;
        }

        /// <summary>
        /// Empty datagrams and payloads that fail to parse are dropped without raising the event.
        /// </summary>
        private void OnUdpMessageReceived(object sender, UdpSocketMessageReceivedEventArgs e)
        {
            var data = e.ByteData;
            if (data == null ||
                data.Length == 0)
            {
                return;
            }

            var message = data.ToDeviceMessageBase();
            if (message == null)
            {
                return;
            }

            RaiseMessageReceived(message);
        }

        public async Task ReStart()
        {
            Stop();
            await Start();
        }

        /// <summary>
        /// This silently does nothing when the service has not started; it neither throws nor
        /// queues the message.
        /// </summary>
        public async Task SendMessage(DeviceMessageBase message)
        {
            if (socketClient != null && HasStarted)
            {
                var data = message.ToBytes();
                await socketClient.SendMulticastAsync(data);
            }
        }

        /// <summary>
        /// Sends the message, then waits up to 3 seconds for a reply that carries the same
        /// MessageLoopId. It returns null on a timeout or when nothing was sent.
        /// </summary>
        public async Task<DeviceMessageBase> RequestData(DeviceMessageBase message)
        {
            var tSrc = new TaskCompletionSource<DeviceMessageBase>();

            EventHandler<DeviceMessageBase> handler = (s, e) =>
            {
                if (e.MessageLoopId == message.MessageLoopId)
                {
                    tSrc.TrySetResult(e);
                }
            };
            // Listening starts before the request is sent, so a quick reply is not missed.
            this.MessageReceived += handler;

            await SendMessage(message);

            // The wait yields, so the calling thread stays free for up to the 3 seconds.
            var completed = await Task.WhenAny(tSrc.Task, Task.Delay(TimeSpan.FromSeconds(3))) == tSrc.Task;
            this.MessageReceived -= handler;

            return completed ? tSrc.Task.Result : null;
        }

        /// <summary>
        /// Sends a registration request in which the hub id is placed in ClientId.
        /// </summary>
        public async Task SendDeviceRegistrationRequest(string hubId)
        {
            var message = new ManagedDeviceMessage()
            {
                MessageId = Guid.NewGuid().ToString(),
                MessageType = DeviceMessageType.DeviceRegRequested,
                ClientId = hubId
            };

            await SendMessage(message);
        }
    }
}
