/*
 * Wraps one DeviceInfo under the deviceinfo key and tags itself as ManagedDeviceMessage for the
 * deserializer's switch.
 */
using Newtonsoft.Json;
using Torbelix.Automation.Pcl.Common.Models;

namespace Torbelix.Automation.Pcl.Common.Communication.Messages
{
    public class ManagedDeviceMessage : DeviceMessageBase
    {
        public ManagedDeviceMessage()
        {
            MessageClassName = MessageClassName.ManagedDeviceMessage;
        }
        
        [JsonProperty("deviceinfo")]
        public DeviceInfo Device { get; set; }
    }
}
