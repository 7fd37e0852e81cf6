/*
 * Lists the kinds of message a DeviceMessageBase carries in its messagetype field, from connection
 * and registration through events, gestures, IR remotes, Alexa, gateway queries and restarts.
 */
namespace Torbelix.Automation.Pcl.Common.Communication.Messages
{
	public enum DeviceMessageType
	{
		Unknown                     = -1,
		/// <summary>
		/// Json.NET writes these as numbers by default, so changing a value breaks messages
		/// exchanged with peers that keep the old numbering.
		/// </summary>
		Connect                     = 0,
		Disconnect                  = 1,
		DeviceCommand               = 2,
		DeviceStateInfo             = 3,
		DevicePointStateInfo        = 4,
		DeviceRegRequested          = 5,
		DeviceRegReplied            = 6,
		DeviceInfoRequested         = 7,
		DeviceInfoReplied           = 8,
		Ping                        = 9,
		PingReply                   = 10,

        /// <summary>
        /// Values 0 to 10 match TorbelixMqttMessageType; later values have no counterpart there.
        /// </summary>
        HubInfoRequest              = 11,
        HubInfoReply                = 12,
        DeviceAlert                 = 13,

        Event_New                   = 14,
        Event_Delete                = 15,
        Events_Get                  = 16,

        GestureExecuted             = 17,
        GestureEvent_New            = 18,
        GestureEvent_Delete         = 19,
        GestureEvents_Get           = 20,
        GestureEvents_Update        = 21,
        IR_Code_Map_Recieved        = 22,
        IR_Code_Exec                = 23,

        IR_Remote_Get               = 24,
        IR_Remote_Delete            = 25,
        IR_Remote_Save              = 26,
        IR_Blaster_Mode_Change      = 27,

        AlexaCommand                = 28,

		GatewayInfoRequest			= 29,
		GatewayInfoReply			= 30,

        /// <summary>
        /// The restart command and its reply take the last two values, 31 and 32, so a new kind
        /// needs 33 or above to avoid a clash.
        /// </summary>
        DeviceRestartCommand        = 31,
        DeviceRestartReplied        = 32,

    }
}
