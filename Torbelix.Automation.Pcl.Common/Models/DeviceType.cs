/*
 * Enumerates the device kinds a message names in its devicetype field, from wired switches and
 * dimmers to ESP sensors, IR blasters, RGB controllers and door locks. Each member carries a
 * TorbelixDescription with a short title, null, and a longer phrase.
 */
namespace Torbelix.Automation.Pcl.Common.Models
{
    public enum DeviceType
    {
        /// <summary>
        /// Unknown is -1 so it stays apart from the numbered kinds, which are sent as numbers and
        /// must keep their values.
        /// </summary>
        Unknown = -1,

		[TorbelixDescription("Smart Switch", null, "On/Off Switch")]
		LP_On_Off = 0,

		[TorbelixDescription("High Power Switch", null, "On/Off High Powered Switch")]
        HP_On_Off = 1,

		[TorbelixDescription("Smart Dimmer", null, "Dimmer/Fan Control")]
        Dimmer = 2,

		[TorbelixDescription("Smart Touch Board", null, "Customisable Touch Board")]
		SmartTouchBoard = 3,

		#region Esp Devices

		/// <summary>
		/// Values from 4 on sit in the Esp Devices region, though some names there carry no ESP
		/// prefix.
		/// </summary>
		[TorbelixDescription("STB Controller", null, "Set-Top Box IR Controller")]
		ESP_STB_IR = 4,

		[TorbelixDescription("AC Controller", null, "Simple AC Controller")]
        ESP_AC_Controller = 5,

		[TorbelixDescription("Thermostat", null, "Smart AC Cooling System")]
        ESP_AC_Thermostat = 6,

		/// <summary>
		/// Shares its titles with HP_On_Off, as ESP_LP_OnOff and ESP_Dimmer do with LP_On_Off and
		/// Dimmer, so the description alone cannot tell these pairs apart.
		/// </summary>
		[TorbelixDescription("High Power Switch", null, "On/Off High Powered Switch")]
        ESP_HP_OnOff = 7,

		[TorbelixDescription("Smart Switch", null, "On/Off Switch")]
        ESP_LP_OnOff = 8,

		[TorbelixDescription("Smart Dimmer", null, "Dimmer/Fan Control")]
        ESP_Dimmer = 9,

		[TorbelixDescription("Touch Switch Board", null, "Fixed Touch Switch Board")]
        ESP_TouchBoard = 10,

		[TorbelixDescription("Laser Security", null, "Laser Security System")]
        ESP_LaserDevice = 11,

		[TorbelixDescription("Smart Switch Board", null, "Switch Board Controller")]
        ESP_BoardController = 12,

		[TorbelixDescription("Gas Detector", null, "Gas Leakage Detection")]
        ESP_GasLeakageDetector = 13,

		[TorbelixDescription("Smoke Detector", null, "Smoke Detection Alarm")]
        ESP_SmokeDetector = 14,

		[TorbelixDescription("Motion Sensor", null, "Smart Motion Detector")]
        MotionSensor = 15,

		[TorbelixDescription("Gesture Detector", null, "Smart Gesture Sensor")]
        GestureSensor = 16,

		[TorbelixDescription("IR Blaster", null, "Smart IR Blaster")]
        IRBlaster = 17,

		[TorbelixDescription("Gesture and IR Blaster", null, "Smart Gesture & IR Blaster")]
        GestureSensor_IRBlaster = 18,

        [TorbelixDescription("RGB Controller", null, "Smart RGB Controller")]
        Esp_Rgb_Controller = 19,

        [TorbelixDescription("Smart Door Lock", null, "Smart Door Lock")]
        ESP_DoorLock = 20,
        #endregion
    }
}
