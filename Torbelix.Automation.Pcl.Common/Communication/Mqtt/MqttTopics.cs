/*
 * Maps each MqttTopicType value to an MQTT topic string through the ToMqttTopic extension method,
 * which picks a private format constant and fills its {0} slot with the given id. The constants
 * fall into hub–client, hub–device, gateway and client–device groups. Most templates carry one
 * slot, while the hub-to-device and device-to-hub ones are fixed strings that ignore the id.
 * Nothing is stored between calls, so calls can come in any order.
 */
namespace Torbelix.Automation.Pcl.Common.Communication.Mqtt
{
    public static class MqttTopics
    {
        #region From Hub To Client - From MQTT broker to client.

        /// <summary>
        /// In the feedback topics the slot sits at the end, but in the reply and request topics
        /// below it comes right after "torbelix/". With id "hub1" this yields
        /// "torbelix/feedback/device/info/hub1".
        /// </summary>
        private const string HubToClient_DeviceInfoFeedback = "torbelix/feedback/device/info/{0}";

        private const string HubToClient_DevicePointInfoFeedback = "torbelix/feedback/device/devicepoint/info/{0}";

        private const string HubToClient_DeviceRegistrationReply = "torbelix/{0}/reply/device/registration";

        private const string HubToClient_HubInfoReply = "torbelix/{0}/reply/hub/info";

        /// <summary>
        /// The event, gesture event and IR message replies sit one level under the hub info reply
        /// topic. An MQTT subscription to "torbelix/hub1/reply/hub/info/#" therefore receives all
        /// four, while an exact subscription to the hub info reply receives only that one.
        /// </summary>
        private const string HubToClient_EventInfo = "torbelix/{0}/reply/hub/info/event";

        private const string HubToClient_GestureEventInfo = "torbelix/{0}/reply/hub/info/gestureevent";

        private const string HubToClient_IrMessageInfo = "torbelix/{0}/reply/hub/info/irmessage";

        #endregion

        #region From Client To Hub - From client to MQTT Broker.

        private const string ClientToHub_DeviceCommand = "torbelix/{0}/command/device";

        private const string ClientToHub_DeviceRegistrationReq = "torbelix/{0}/request/device/registration";

        private const string ClientToHub_HubInfoRequest = "torbelix/{0}/request/hub/info";

        /// <summary>
        /// Unlike the replies, the requests are not nested under "request/hub/info". With id "hub1"
        /// this gives "torbelix/hub1/request/hub/event".
        /// </summary>
        private const string ClientToHub_EventRequest = "torbelix/{0}/request/hub/event";
        
        private const string ClientToHub_GestureEventRequest = "torbelix/{0}/request/hub/gestureevent"; 

        private const string ClientToHub_IrMessageRequest = "torbelix/{0}/request/hub/irmessage";
        #endregion

        #region From Hub To Device -  From MQTT Broker to Device.

        /// <summary>
        /// These topics and the device-to-hub ones below have neither a slot nor a hub id segment,
        /// so every hub produces the same topic string.
        /// </summary>
        private const string HubToDevice_DeviceCommand = "torbelix/devicecommand/device/command";

        private const string HubToDevice_DeviceRegistrationReq = "torbelix/devicecommand/device/registration";

        private const string HubToDevice_DeviceInfoRequest = "torbelix/devicecommand/device/info";

        #endregion

        #region From device to hub  - From MQTT Broker to Hub. 

        private const string DeviceToHub_DeviceInfoFeedback = "torbelix/devicefeedback/device/info";

        private const string DeviceToHub_DevicePointInfoFeedback = "torbelix/devicefeedback/device/devicepoint/info";

        private const string DeviceToHub_DeviceRegistrationReply = "torbelix/devicefeedback/device/registration";

        #endregion

        #region Gateway

        /// <summary>
        /// The slot is filled from the hubId parameter of ToMqttTopic, whatever id the caller
        /// passes in it.
        /// </summary>
        private const string GatewayInfoRequestTopic = "torbelix/gateway/request/{0}";

        private const string GatewayReplyResponseTopic = "torbelix/gateway/response/{0}";

        #endregion

        #region Client to Device

        private const string ClientToDeviceTopic = "torbelix/todevice/{0}";

        private const string DeviceToClientTopic = "torbelix/toclient/{0}";

        #endregion

        /// <summary>
        /// The hubId argument defaults to the empty string. A type that uses a slot therefore
        /// produces a topic with an empty segment when no id is given, for example
        /// "torbelix//command/device". Both Unknown and any type without a case return null.
        /// </summary>
        public static string ToMqttTopic(this MqttTopicType topicType, string hubId = "")
        {
            if (topicType == MqttTopicType.Unknown)
                return null;

            // Each case formats the constant of the same name. The id is inserted as it is, so an
            // id containing "/" adds topic levels, and a "+" or "#" in it is an MQTT wildcard
            // character.
            switch (topicType)
            {
                case MqttTopicType.HubToClient_DeviceInfoFeedback:
                    // string.Format writes a null hubId as an empty segment, the same as the
                    // default.
                    return string.Format(HubToClient_DeviceInfoFeedback, hubId);
                case MqttTopicType.HubToClient_DevicePointInfoFeedback:
                    return string.Format(HubToClient_DevicePointInfoFeedback, hubId);
                case MqttTopicType.HubToClient_DeviceRegistrationReply:
                    return string.Format(HubToClient_DeviceRegistrationReply, hubId);
                case MqttTopicType.ClientToHub_DeviceCommand:
                    return string.Format(ClientToHub_DeviceCommand, hubId);
                case MqttTopicType.ClientToHub_DeviceRegistrationReq:
                    return string.Format(ClientToHub_DeviceRegistrationReq, hubId);
                case MqttTopicType.ClientToHub_HubInfoRequest:
                    return string.Format(ClientToHub_HubInfoRequest, hubId);
                case MqttTopicType.ClientToHub_EventRequest:
                    return string.Format(ClientToHub_EventRequest, hubId);
                case MqttTopicType.ClientToHub_GestureEventRequest:
                    return string.Format(ClientToHub_GestureEventRequest, hubId);
                case MqttTopicType.ClientToHub_IrMessageRequest:
                    return string.Format(ClientToHub_IrMessageRequest, hubId);
                case MqttTopicType.HubToClient_HubInfoReply:
                    return string.Format(HubToClient_HubInfoReply, hubId);
                case MqttTopicType.HubToClient_EventInfo:
                    return string.Format(HubToClient_EventInfo, hubId);
                case MqttTopicType.HubToClient_GestureEventInfo:
                    return string.Format(HubToClient_GestureEventInfo, hubId);
                case MqttTopicType.HubToClient_IrMessageInfo:
                    return string.Format(HubToClient_IrMessageInfo, hubId);
                case MqttTopicType.HubToDevice_DeviceCommand:
                    // With no arguments, string.Format returns these slot-free templates
                    // unchanged, so hubId has no effect on the result.
                    return string.Format(HubToDevice_DeviceCommand);
                case MqttTopicType.HubToDevice_DeviceRegistrationReq:
                    return string.Format(HubToDevice_DeviceRegistrationReq);
                case MqttTopicType.HubToDevice_DeviceInfoRequest:
                    return string.Format(HubToDevice_DeviceInfoRequest);
                case MqttTopicType.DeviceToHub_DeviceInfoFeedback:
                    return string.Format(DeviceToHub_DeviceInfoFeedback);
                case MqttTopicType.DeviceToHub_DevicePointInfoFeedback:
                    return string.Format(DeviceToHub_DevicePointInfoFeedback);
                case MqttTopicType.DeviceToHub_DeviceRegistrationReply:
                    return string.Format(DeviceToHub_DeviceRegistrationReply);
                case MqttTopicType.GatewayInfoRequestTopic:
                    // For example, hubId "hub1" gives "torbelix/gateway/request/hub1".
                    return string.Format(GatewayInfoRequestTopic, hubId);
                case MqttTopicType.GatewayReplyResponseTopic:
                    return string.Format(GatewayReplyResponseTopic, hubId);
                case MqttTopicType.ClientToDeviceTopic:
                    // With hubId "hub1" this gives "torbelix/todevice/hub1", and
                    // DeviceToClientTopic gives "torbelix/toclient/hub1".
                    return string.Format(ClientToDeviceTopic, hubId);
                case MqttTopicType.DeviceToClientTopic:
                    return string.Format(DeviceToClientTopic, hubId);
                default:
                    return null;
            }
        }
    }
}
