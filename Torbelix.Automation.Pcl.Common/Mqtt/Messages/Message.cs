/*
 * Defines the JSON message shapes exchanged over MQTT, mapped to lowercase wire names through
 * Newtonsoft JsonProperty attributes. TorbelixMessageBase holds only devicefamily, so
 * SerialisationUtility.GetDeviceFamily can read that one field before a payload is parsed as a
 * fuller type. The MQTT shape nests device details under "deviceinfo". The ESP shape instead
 * carries devicetype, hostname and localip at the top level, and its IR and on/off subclasses add
 * command fields.
 */
using Torbelix.Automation.Pcl.Common.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Torbelix.Automation.Pcl.Common.Mqtt.Messages;
using Torbelix.Automation.Pcl.Common.IR.STB;

namespace Torbelix.Automation.Pcl.Common.Mqtt.Messages
{
    public class TorbelixMessageBase {
        [JsonProperty("devicefamily")]
        public DeviceFamily DeviceFamily { get; set; }
    }

    public class TorbelixMqttMessage : TorbelixMessageBase
    {
        [JsonProperty("clientid")]
        public string ClientId { get; set; }

        [JsonProperty("destinationid")]
        public string DestinationId { get; set; }

        [JsonProperty("messageid")]
        public string MessageId { get; set; }

        [JsonProperty("messagetype")]
        public TorbelixMqttMessageType MessageType { get; set; }

        [JsonProperty("deviceinfo")]
        public DeviceInfo Device { get; set; }
    }

    /// <summary>
    /// Declares the same routing fields as TorbelixMqttMessage under the same JSON names, but it
    /// does not derive from it, so a payload can be read as either shape.
    /// </summary>
    public class TorbelixEspMessage : TorbelixMessageBase 
    {
        [JsonProperty("clientid")]
        public string ClientId { get; set; }

        [JsonProperty("destinationid")]
        public string DestinationId { get; set; }

        [JsonProperty("messageid")]
        public string MessageId { get; set; }

        [JsonProperty("messagetype")]
        public TorbelixMqttMessageType MessageType { get; set; }

        /// <summary>
        /// These device fields sit flat at the top level here, while TorbelixMqttMessage carries
        /// the same kind of data nested inside a DeviceInfo object.
        /// </summary>
        [JsonProperty("devicetype")]
        public DeviceType DeviceType { get; set; }

        [JsonProperty("hostname")]
        public string HostName { get; set; }

        [JsonProperty("localip")]
        public string LocalIp { get; set; }
    }

    public class TorbelixEspIrMessage : TorbelixEspMessage
    {
        /// <summary>
        /// Code has the same element type as the arrays from AirtelCodesMapping and
        /// IrRemoteCodeInfo.KeyCode. CodeLength is a separate field and is not derived from
        /// Code.Length here.
        /// </summary>
        [JsonProperty("code")]
        public UInt32[] Code { get; set; }

        [JsonProperty("codelength")]
        public int CodeLength { get; set; }

        [JsonProperty("protocol")]
        public StbIRProtocolType Protocol { get; set; }

        [JsonProperty("bits")]
        public int Bits { get; set; }
    }


    public class TorbelixEspHpOnOffCmdMessage : TorbelixEspMessage
    { 
        [JsonProperty("state")]
        public Boolean State { get; set; }
    } 
}
