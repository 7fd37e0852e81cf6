/*
 * Message kinds for the MQTT layer, numbered identically to DeviceMessageType from Unknown -1 to
 * PingReply 10.
 */
namespace Torbelix.Automation.Pcl.Common.Mqtt.Messages
{
	public enum TorbelixMqttMessageType
	{
		Unknown = -1,
		Connect = 0,
		Disconnect = 1,
		DeviceCommand = 2,
		DeviceStateInfo = 3,
		DevicePointStateInfo = 4,
		DeviceRegRequested = 5,
		DeviceRegReplied = 6,
		DeviceInfoRequested = 7,
		DeviceInfoReplied = 8,
		Ping = 9,
		PingReply = 10
	}
}
