/*
 * Provides a lazily created singleton whose Start and Stop do nothing. GetEvents gets the MQTT
 * service from CommFactory, attaches the message handler and sends a get-events request once a
 * minute.
 */
using Torbelix.Automation.Client.Communication.Mqtt;
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using System;
using System.Threading.Tasks;

namespace Torbelix.Automation.Client.Helpers
{
    public class EventSyncService
    {
        static EventSyncService _instance;

        public static EventSyncService Instance
        {
            get
            {
                return _instance ?? (_instance = new EventSyncService());
            }
        }
        public void Start()
        {
        }
        public void Stop()
        {
        }

        async void GetEvents()
        {
            while (true)
            {
                var mqttsrv = await CommFactory.GetMqttService();
                // With no service available, the loop retries at once, without the one-minute
                // wait.
                if (mqttsrv == null)
                    continue;

                // Removing the handler before adding it keeps it attached once when the same
                // service comes back on each pass.
                mqttsrv.MessageRecieved -= MqttSrv_MessageRecieved;
                mqttsrv.MessageRecieved += MqttSrv_MessageRecieved;
                mqttsrv.SendGetEventsRequest();

                await Task.Delay(TimeSpan.FromMinutes(1));
            }
        }

        private void MqttSrv_MessageRecieved(object sender, DeviceMessageBase e)
        {
            if (e == null)
                return;

            // Null messages and messages that are not EventMessage are ignored.
            if (e is EventMessage message)
            {
                foreach (var item in message.Events)
                {

                }
            }
        }
    }
}
