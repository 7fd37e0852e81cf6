/*
 * Defines the JSON envelope shared by the device messages, with lowercase keys set through
 * JsonProperty, plus an Alexa command message that extends it. Each constructor stamps
 * MessageClassName so the receiver knows which class to rebuild.
 */
using Newtonsoft.Json;
using Torbelix.Automation.Pcl.Common.Models;

namespace Torbelix.Automation.Pcl.Common.Communication.Messages
{
    public class DeviceMessageBase
    {
        public DeviceMessageBase()
        {
            MessageClassName = MessageClassName.DeviceMessageBase;
        }

        [JsonProperty("devicefamily")]
        public DeviceFamily DeviceFamily { get; set; }

        [JsonProperty("clientid")]
        public string ClientId { get; set; }

        [JsonProperty("destinationid")]
        public string DestinationId { get; set; }

        [JsonProperty("hubid")]
        public string HubId { get; set; }

        [JsonProperty("messageid")]
        public string MessageId { get; set; }

        [JsonProperty("messagetype")]
        public DeviceMessageType MessageType { get; set; }

        [JsonProperty("devicetype")]
        public DeviceType DeviceType { get; set; }

        [JsonProperty("messageloopid")]
        public string MessageLoopId { get; set; }

        /// <summary>
        /// Serves as the type tag MessageSerialisationUtility switches on; a subclass constructor
        /// runs after this base one and overwrites it.
        /// </summary>
        [JsonProperty("messageclassname")]
        public virtual MessageClassName MessageClassName { get; set; }
       
    }
    public class AlexaMessage : DeviceMessageBase
    {
        public AlexaMessage()
        {
            MessageClassName = MessageClassName.AlexaMessage;
        }

        /// <summary>
        /// Without JsonProperty these two go out under their C# names.
        /// </summary>
        public string DeviceId { get; set; }
        public string Command { get; set; }
    }

}
