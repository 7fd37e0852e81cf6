/*
 * Converts messages to UTF-8 JSON bytes and back as extension methods over Newtonsoft JsonConvert.
 * Every failure gives null (or DeviceFamily.Unknown) instead of an exception, so callers must
 * check results. A receiver can call GetDeviceFamily first, since it reads only the shared
 * devicefamily field, and then choose which typed conversion to apply.
 */
using Torbelix.Automation.Pcl.Common.Models;
using Newtonsoft.Json;
using System;
using System.Text;

namespace Torbelix.Automation.Pcl.Common.Mqtt.Messages
{
    public static class SerialisationUtility
    {
        /// <summary>
        /// A null or unparseable payload gives Unknown. Valid JSON without a devicefamily property
        /// gives the enum's zero value instead.
        /// </summary>
        public static DeviceFamily GetDeviceFamily(this byte[] rawMessage)
        {   
           TorbelixMessageBase deviceMsg = rawMessage.ToTorbelixMessage<TorbelixMessageBase>();
            if (deviceMsg == null) {
                return DeviceFamily.Unknown;
            }
            return deviceMsg.DeviceFamily;
        }

        public static byte[] ToBytes(this TorbelixMqttMessage message) {
            return ToBytes<TorbelixMqttMessage>(message);
        }

        public static TorbelixMqttMessage ToTorbelixMqttMessage(this byte[] rawMessage) {
            return ToTorbelixMessage<TorbelixMqttMessage>(rawMessage);
        }

        public static TorbelixEspMessage ToTorbelixEspMessage(this byte[] rawMessage) {
            return ToTorbelixMessage<TorbelixEspMessage>(rawMessage);
        }

        /// <summary>
        /// For a null message, SerializeObject returns the text "null", which is not whitespace, so
        /// the result is the bytes of "null" rather than null.
        /// </summary>
        public static byte[] ToBytes<T>(this T message) where T : class
        {
            try
            {
                string jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(message);
                if (string.IsNullOrWhiteSpace(jsonStr))
                {
                    return null;
                }
                return Encoding.UTF8.GetBytes(jsonStr);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A null array throws inside the try and comes back as null, and so does the JSON literal
        /// null. Newtonsoft ignores unknown properties by default, which lets a full message be
        /// read as TorbelixMessageBase.
        /// </summary>
        public static T ToTorbelixMessage<T>(this byte[] rawMessage) where T : class
        {
            try
            {
                var jsonStr = Encoding.UTF8.GetString(rawMessage, 0, rawMessage.Length);
                if (string.IsNullOrWhiteSpace(jsonStr))
                {
                    return default(T);
                }
              return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(jsonStr);
            }
            catch (Exception)
            {
                return default(T);
            }
        }
    }
}
