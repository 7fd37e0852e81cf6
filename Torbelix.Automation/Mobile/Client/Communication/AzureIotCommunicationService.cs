/*
 * Implements ICommunicationService with members that do nothing: both command methods have empty
 * bodies, the start and stop methods return false, and neither event is raised anywhere in the
 * class.
 */
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Pcl.Common.Mqtt.Messages;
using System;
using System.Threading.Tasks;

namespace Torbelix.Automation.Mobile.Client.Communication
{
    internal class AzureIotCommunicationService : ICommunicationService
    {
        public event EventHandler ConnectionClosed;
        public event EventHandler<TorbelixMqttMessage> MqttMsgReceived;

        public void SetDimmerCommand(DevicePointModel model)
        {
            
        }

        public void SetOnOffCommand(DevicePointModel model)
        {
            
        }

        public bool Start(string server)
        {
            return false;
        }

        /// <summary>
        /// No await occurs, so the returned task is already completed with false when the method
        /// returns.
        /// </summary>
        public async Task<bool> StartAsync(string server)
        {
            return false;
        }

        public bool Stop()
        {
            return false;
        }

        public async Task<bool> StopAsync()
        {
            return false;
        }
    }
}
