/*
 * Per-hub MQTT service contract that CommFactory hands out as either a local or a cloud
 * implementation. Callers start it, check IsConnected, and stop it with StopAsync. Incoming device
 * messages arrive through MessageRecieved. The other members send requests and commands: device
 * registration, room device info, on/off and dimmer commands, IR codes, hub info, thermostat and
 * laser alert states, and creating, deleting, updating and fetching events and gesture events.
 */
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using Torbelix.Automation.Pcl.Common.IR.STB;
using Torbelix.Automation.Pcl.Common.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Torbelix.Automation.Mobile.Client.Communication.Mqtt
{
    public interface IMqttServiceBase
    {
        event EventHandler<DeviceMessageBase> MessageRecieved;
        bool IsConnected { get; }
        void PublishMessage(string topic, DeviceMessageBase message);
        /// <summary>
        /// CommFactory starts local services with this overload and cloud services with the
        /// credentialed overload below.
        /// </summary>
        Task Start();
        Task Start(string userName, string password);
        Task StopAsync();
        void SendDeviceRegistrationRequest();
        void SendRoomDevicesInfoRequest(IEnumerable<DeviceModel> devices);
        void SetOnOffCommand(DevicePointModel model);
        void SetDimmerCommand(DevicePointModel model);
        void SetWl_DimmerCommand(DevicePointModel model);
        void SendIrCodeMessage(uint[] code, StbIRProtocolType protocol, string deviceUniqueId, int bitLength);
        void SendHubInfoRequest();
        void SendThermostatCommand(DeviceModel model, bool state, int setTemperature);
        void SendLaserAlertOnOffCommand(DeviceModel model, bool state);
        void SendNewEventData(EventModel eventModel);
        void SendDeleteEvent(EventModelInfo eventModelInfo);
        void SendDeleteEvent(EventModel eventModel);
        void SendGetEventsRequest();
        void SendGetGestureEventsRequest(string deviceUniqueId);
        void SendNewGestureEventData(GestureEventInfo eventModel);
        void SendDeleteGestureEvent(GestureEventInfo eventModel);
        void SendUpdateGestureEvent(GestureEventInfo eventModel);
    }
}
