/*
 * Defines the JSON messages exchanged with ESP devices: a base class that adds host name and local
 * IP, and subclasses for IR codes, on/off state, thermostat readings, RGB colour and alerts. Each
 * constructor overwrites MessageClassName, so a deserializer reading that tag can pick the
 * matching subclass.
 */
using System;
using Newtonsoft.Json;
using Torbelix.Automation.Pcl.Common.Models;
using Torbelix.Automation.Pcl.Common.IR.STB;

namespace Torbelix.Automation.Pcl.Common.Communication.Messages
{
    public class EspDeviceMessage : DeviceMessageBase
    {
        public EspDeviceMessage()
        {
            MessageClassName = MessageClassName.EspDeviceMessage;
        }

        [JsonProperty("hostname")]
        public string HostName { get; set; }

        [JsonProperty("localip")]
        public string LocalIp { get; set; }
    }

    /// <summary>
    /// Carries an IR code as an array of unsigned 32-bit values together with its length, protocol
    /// and bit count; the class itself does not relate CodeLength to Code.Length.
    /// </summary>
    public class EspDeviceIrMessage : EspDeviceMessage
    {

        public EspDeviceIrMessage()
        {
            MessageClassName = MessageClassName.EspDeviceIrMessage;
        }

        [JsonProperty("code")]
        public UInt32[] Code { get; set; }

        [JsonProperty("codelength")]
        public int CodeLength { get; set; }

        [JsonProperty("protocol")]
        public StbIRProtocolType Protocol { get; set; }

        [JsonProperty("bits")]
        public int Bits { get; set; }
    }

    public class EspDeviceOnOffMessage : EspDeviceMessage
    {
        public EspDeviceOnOffMessage()
        {
            MessageClassName = MessageClassName.EspDeviceOnOffMessage;
        }

        [JsonProperty("state")]
        public bool State { get; set; }
    }

    /// <summary>
    /// Derives from the on/off message, so a thermostat payload also carries the state key beside
    /// its temperature and humidity values.
    /// </summary>
    public class EspThermostatMessage : EspDeviceOnOffMessage
    {
        public EspThermostatMessage()
        {
            MessageClassName = MessageClassName.EspThermostatMessage;
        }

        [JsonProperty("temp")]
        public double Temperature { get; set; }

        [JsonProperty("roomtemp")]
        public double RoomTemperature { get; set; }

        [JsonProperty("humidity")]
        public double RoomHumidity { get; set; }
    }

    /// <summary>
    /// Colour channels are plain ints under one-letter keys; the class sets no range on them.
    /// </summary>
    public class EspRgbMessage : EspDeviceMessage
    {
        public EspRgbMessage()
        {
            MessageClassName = MessageClassName.EspRgbMessage;
        }

        [JsonProperty("a")]
        public int A { get; set; }

        [JsonProperty("r")]
        public int R { get; set; }

        [JsonProperty("g")]
        public int G { get; set; }

        [JsonProperty("b")]
        public int B { get; set; }
    }

    public class EspDeviceAlertMessage : EspDeviceMessage
    {
        public EspDeviceAlertMessage()
        {
            MessageClassName = MessageClassName.EspDeviceAlertMessage;
        }

        /// <summary>
        /// Json.NET matches this key ignoring case only, so any other spelling leaves EnableAlerts
        /// at false.
        /// </summary>
        [JsonProperty("enableaterts")]
        public bool EnableAlerts { get; set; }

        [JsonProperty("alertid")]
        public int AlertId { get; set; }

        [JsonProperty("alertstate")]
        public bool AlertState { get; set; }

        [JsonProperty("alertmessage")]
        public string AlertMessage { get; set; }
    }
}
