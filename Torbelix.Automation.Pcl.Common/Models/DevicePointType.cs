/*
 * Defines the kinds of device point as fixed integer codes. Every member except Unknown carries a
 * display label through TorbelixDescription.
 */
namespace Torbelix.Automation.Pcl.Common.Models
{
    /// <summary>
    /// Values are written as ints in CommandMessage, so existing numbers must stay fixed.
    /// </summary>
    public enum DevicePointType
    {
        /// <summary>
        /// Unknown sits at -1, below every labelled value, and carries no label.
        /// </summary>
        Unknown = -1,

		[TorbelixDescription("Smart Lock Switch")]
        On_Off = 0,

		[TorbelixDescription("Dimmer")]
        Dimmer = 1,

		[TorbelixDescription("TataSky IR Controller")]
        IR_STB_TataSky = 2,

		[TorbelixDescription("Airtel IR Controller")]
        IR_STB_Airtel = 3,

		[TorbelixDescription("DishTV IR Controller")]
        IR_STB_DishTv = 4,

		[TorbelixDescription("Vediocon DTH IR Controller")]
        IR_STB_VedioconDth = 5,

		/// <summary>
		/// Shares the label "Dimmer" with value 1, so the label alone cannot tell these two members
		/// apart.
		/// </summary>
		[TorbelixDescription("Dimmer")]
		Wl_Dimmer = 6,

		[TorbelixDescription("AC Thermostat")]
		Thermostat = 7,

		[TorbelixDescription("Enable Alerts")]
		Alert_On_Off = 8,

		[TorbelixDescription("Curtain Control")]
		Curtain = 9,

		[TorbelixDescription("Bell")]
		Bell = 10,

		[TorbelixDescription("Master")]
		Master = 11,

		[TorbelixDescription("Gesture Sensor")]
		Gesture = 12,

		/// <summary>
		/// Declared ahead of 13 and 14; because every member sets its number explicitly,
		/// declaration order does not change any value.
		/// </summary>
		[TorbelixDescription("IR Blaster")]
		GenericIR_Blaster = 15,

		[TorbelixDescription("Power Monitor Sensor")]
		PowerMonitor = 13,

        [TorbelixDescription("RGB")]
        RGB = 14,
    }
}
