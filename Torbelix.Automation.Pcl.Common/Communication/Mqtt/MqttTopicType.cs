/*
 * Names MQTT topic roles by direction between hub, client, device and gateway; prefixes such as
 * HubToClient and ClientToHub give the sender and receiver.
 */
namespace Torbelix.Automation.Pcl.Common.Communication.Mqtt
{
	public enum MqttTopicType
	{
		/// <summary>
		/// Unknown is zero here, unlike the message enums that use -1, so a default-initialized
		/// field reads as Unknown.
		/// </summary>
		Unknown						 = 0,

		HubToClient_DeviceInfoFeedback          = 1,
		HubToClient_DevicePointInfoFeedback     = 2,
		HubToClient_DeviceRegistrationReply     = 3,
		HubToClient_EventInfo                   = 4,
		HubToClient_GestureEventInfo            = 5,
		HubToClient_IrMessageInfo               = 6,

		ClientToHub_DeviceCommand               = 7,
		ClientToHub_DeviceRegistrationReq       = 8,
		ClientToHub_HubInfoRequest              = 9,
		ClientToHub_EventRequest                = 10,
		ClientToHub_GestureEventRequest         = 11,
        ClientToHub_IrMessageRequest            = 12,

		/// <summary>
		/// HubInfoReply follows the ClientToHub block rather than the other HubToClient values.
		/// </summary>
		HubToClient_HubInfoReply           = 13,

		HubToDevice_DeviceCommand               = 14,
		HubToDevice_DeviceRegistrationReq       = 15,
		HubToDevice_DeviceInfoRequest           = 16,

		DeviceToHub_DeviceInfoFeedback          = 17,
		DeviceToHub_DevicePointInfoFeedback     = 18,
		DeviceToHub_DeviceRegistrationReply     = 19,

		GatewayInfoRequestTopic		= 20,
		GatewayReplyResponseTopic	= 21,

		DeviceToClientTopic			= 22,
		ClientToDeviceTopic         = 23
	}
}
