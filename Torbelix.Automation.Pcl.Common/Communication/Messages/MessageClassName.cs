/*
 * Type tag for the message class hierarchy; adding a class needs a value here, a constructor that
 * sets it, and a matching deserialization case.
 */
namespace Torbelix.Automation.Pcl.Common.Communication.Messages
{
    public enum MessageClassName
    {
        DeviceMessageBase = 0,
        ManagedDeviceMessage = 1,
        EspDeviceMessage = 2,
        EspDeviceIrMessage = 3,
        EspDeviceOnOffMessage = 4,
        EspThermostatMessage = 5,
        EspDeviceAlertMessage = 6,
        EventMessage = 7,
        GestureEventMessage = 8,
        IrRemoteMessage = 9,
        AlexaMessage = 10,
        EspRgbMessage = 11
    }
}
