/*
 * MQTT topic strings grouped by direction, whose prefix abbreviates the constant's name, for
 * example d2h for DeviceToHub and dc2d for DirectClientToDevice.
 */
namespace Torbelix.Automation.Pcl.Common.Mqtt
{
	public static class Topics
	{
		/// <summary>
		/// The three hub-scoped topics hold a {0} placeholder;
		/// string.Format(CloudToHubDeviceCommandTopic, "hub1") gives "hub1/c2h/device/command",
		/// while the rest are used as written.
		/// </summary>
		public const string HubToCloudDeviceStatesCommandTopic = "{0}/h2c/device/stateinfo";
		public const string HubToCloudDevicePointStateCommandTopic = "{0}/h2c/device/point/stateinfo";
		public const string CloudToHubDeviceCommandTopic = "{0}/c2h/device/command";

		/// <summary>
		/// These carry no placeholder, so the same topic string results for every hub and device.
		/// </summary>
		public const string DeviceToHubRegisterCommandTopic = "d2h/register/device";
		public const string DeviceToHubDeviceStatesInfoTopic = "d2h/device/stateinfo";
		public const string DeviceToHubDevicePointStateInfoTopic = "d2h/device/point/stateinfo";
		public const string DeviceToHubDeviceCommandTopic = "d2h/device/command";
		public const string DeviceToHubDevicesInfoRequestTopic = "d2h/devices/info";

		public const string HubToDeviceCommandTopic = "h2d/device/command";
		public const string HubToDeviceStatesInfoTopic = "h2d/device/stateinfo";
		public const string HubToDevicePointStateInfoTopic = "h2d/device/point/stateinfo";
		public const string HubToDeviceDevicesInfoTopic = "h2d/devices/info";

		public const string DeviceToDirectClientRegisterTopic = "d2dc/device/register";
		public const string DeviceToDirectClientDevicePointStateInfoTopic = "d2dc/device/point/stateinfo";
		public const string DeviceToDirectClientDevicesInfoTopic = "d2dc/device/info";

		public const string DirectClientToDeviceRegisterRequestTopic = "dc2d/device/register";
		public const string DirectClientToDeviceDeviceInfoRequestTopic = "dc2d/device/info";

		public const string DirectClientToDeviceCommandTopic = "dc2d/device/command";
	}
}
