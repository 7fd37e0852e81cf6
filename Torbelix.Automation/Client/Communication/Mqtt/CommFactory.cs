/*
 * Hands out one cached MQTT service for the selected hub: a cloud one when App.UseCloudComm is
 * set, otherwise a local one. GetMqttService is the public entry point. It first stops and drops
 * both cached services when the selected hub differs from ServicesHub, then calls the matching
 * getter. That getter reuses its cached service while it reports connected, and otherwise builds
 * and starts a new one. All of this state is static, so every caller shares the same services.
 */
using Torbelix.Automation.Mobile.Client.Communication.Mqtt;
using Torbelix.Automation.Mobile.Client.Communication.Mqtt.Cloud;
using Torbelix.Automation.Mobile.Client.Communication.Mqtt.Local;
using Torbelix.Automation.Mobile.Client.Models;
using System;
using System.Threading.Tasks;

namespace Torbelix.Automation.Client.Communication.Mqtt
{
    public static class CommFactory
    {
        private const string CloudMqttBroker = "mqtt-broker.example";
        /// <summary>
        /// Runs once, before the class is first used, so the handler is attached to
        /// App.CommModeChanged a single time.
        /// </summary>
        static CommFactory()
        {
            App.CommModeChanged += OnCommModeChanged;
        }


        private static void OnCommModeChanged(object sender, CommModeChangedArgs e)
        {
        }

        private static HubModel SelectedHub => App.SelecedHub;

        private static ILocalMqttService LocalMqttService { get; set; }

        private static ICloudMqttService CloudMqttService { get; set; }

        /// <summary>The hub that the cached services were made for.</summary>
        private static HubModel ServicesHub { get; set; }

        private static async Task<ILocalMqttService> GetLocalMqttService(bool getNew = false)
        {
            // The local service needs the hub's IP as its broker address, so it returns null
            // without a hub or an IP, and any cached service stays as it is.
            if (SelectedHub == null || string.IsNullOrWhiteSpace(SelectedHub.HubIpAddress))
            {
                return null;
            }
            // With getNew set, a working service is still stopped and rebuilt below, because the
            // reference is cleared.
            if (getNew && LocalMqttService != null)
            {
                await LocalMqttService.StopAsync();
                LocalMqttService = null;
            }

            // A cached service that reports not connected is replaced by a fresh instance rather
            // than restarted.
            if (LocalMqttService == null || !LocalMqttService.IsConnected)
            {
                LocalMqttService = new LocalMqttService(SelectedHub.HubKey, SelectedHub.HubIpAddress);
                await LocalMqttService.Start();
            }
            return LocalMqttService;
        }

        private static async Task<ICloudMqttService> GetCloudMqttService(bool getNew = false)
        {
            // Only a hub is required here, since the broker address comes from the constant.
            if (SelectedHub == null)
            {
                return null;
            }
            if (getNew && CloudMqttService != null)
            {
                await CloudMqttService.StopAsync();
                CloudMqttService = null;
            }
            if (CloudMqttService == null || !CloudMqttService.IsConnected)
            {
                CloudMqttService = new CloudMqttService(SelectedHub.HubKey, CloudMqttBroker);
                await CloudMqttService.Start("MQTT_USER_NAME", "MQTT_PASSWORD");
            }
            return CloudMqttService;
        }

        public static async Task<IMqttServiceBase> GetMqttService(bool getNew = false)
        {
            // Services made for another hub are stopped, not reused.
            if (SelectedHub != ServicesHub)
            {
                // ServicesHub is recorded before the awaits, so this hub is the one the new
                // services are built for.
                ServicesHub = SelectedHub;
                if (LocalMqttService != null)
                {
                    await LocalMqttService.StopAsync();
                    LocalMqttService = null;
                }
                if (CloudMqttService != null)
                {
                    await CloudMqttService.StopAsync();
                    CloudMqttService = null;
                }
            }
            // Only the service for the current mode is fetched; the other cached service is kept
            // until the hub changes.
            if (App.UseCloudComm)
            {
                return await GetCloudMqttService(getNew);
            }
            else
            {
                return await GetLocalMqttService(getNew);
            }
        }

        /// <summary>
        /// Raised with a null sender because the class is static.
        /// </summary>
        public static event EventHandler<Pcl.Common.Communication.Messages.DeviceMessageBase> MessageRecieved;

        private static void RaiseMessageReceived(Pcl.Common.Communication.Messages.DeviceMessageBase message)
        {
            MessageRecieved?.Invoke(null, message);
        }
    }
}
