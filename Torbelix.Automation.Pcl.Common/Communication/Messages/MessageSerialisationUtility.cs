/*
 * Extension methods that turn device messages into UTF-8 JSON bytes and back. Reading parses the
 * JSON once as the requested type to learn the messageclassname tag, then parses it again as the
 * tagged class and casts it to the requested type. GetDeviceFamily and GetMessageClassName go
 * through that same path, and every method returns null, or a fallback enum value, rather than
 * throwing.
 */
using Torbelix.Automation.Pcl.Common.Models;
using Newtonsoft.Json;
using System;
using System.Text;

namespace Torbelix.Automation.Pcl.Common.Communication.Messages
{
    public static class MessageSerialisationUtility
    {
        /// <summary>
        /// Null or unreadable bytes give DeviceFamily.Unknown.
        /// </summary>
        public static DeviceFamily GetDeviceFamily(this byte[] rawMessage)
        {
            DeviceMessageBase message = rawMessage.ToTorbelixMessage<DeviceMessageBase>();
            return message == null ? DeviceFamily.Unknown : message.DeviceFamily;
        }

        public static MessageClassName GetMessageClassName(this byte[] rawMessage)
        {
            DeviceMessageBase message = rawMessage.ToTorbelixMessage<DeviceMessageBase>();
            // Unreadable input maps to DeviceMessageBase, the same result as a payload tagged 0,
            // so callers cannot tell the two apart.
            return message == null ? MessageClassName.DeviceMessageBase : message.MessageClassName;
        }

        public static byte[] ToBytes(this DeviceMessageBase message)
        {
            return message.ToBytes<DeviceMessageBase>();
        }

        public static DeviceMessageBase ToDeviceMessageBase(this byte[] rawMessage)
        {
            return rawMessage.ToTorbelixMessage<DeviceMessageBase>();
        }

        public static byte[] ToBytes(this ManagedDeviceMessage message)
        {
            return message.ToBytes<ManagedDeviceMessage>();
        }

        public static ManagedDeviceMessage ToDeviceMessage(this byte[] rawMessage)
        {  
            return rawMessage.ToTorbelixMessage<ManagedDeviceMessage>();
        }

        public static EspDeviceMessage ToEspDeviceMessage(this byte[] rawMessage)
        {
            return rawMessage.ToTorbelixMessage<EspDeviceMessage>();
        }

        /// <summary>
        /// SerializeObject works from the runtime type, so a subclass passed through the
        /// DeviceMessageBase overload still writes its own fields.
        /// </summary>
        public static byte[] ToBytes<T>(this T message) where T : class
        {
            try
            {
                string rawMessageString = JsonConvert.SerializeObject(message);
                if (string.IsNullOrWhiteSpace(rawMessageString))
                    return null;
                return Encoding.UTF8.GetBytes(rawMessageString);
            }
            catch
            {
                return null;
            }
        }

        public static T ToTorbelixMessage<T>(this byte[] rawMessage) where T : DeviceMessageBase
        {
            try
            {
                // A null array throws here and ends in the catch, returning null.
                string rawMessageString = Encoding.UTF8.GetString(rawMessage, 0, rawMessage.Length);
                if (string.IsNullOrWhiteSpace(rawMessageString))
                    return null;

                // This first pass only reads the tag; when the JSON has no messageclassname key,
                // the value set by the constructor of T remains, and the JSON text null makes the
                // next line throw into the catch.
                var basicMessage = JsonConvert.DeserializeObject<T>(rawMessageString);

                // Each case builds the tagged class; as T yields null when that class is neither T
                // nor derived from it, e.g. reading an EspRgbMessage payload with T =
                // ManagedDeviceMessage returns null.
                switch (basicMessage.MessageClassName)
                {
                    case MessageClassName.ManagedDeviceMessage:
                        return JsonConvert.DeserializeObject<ManagedDeviceMessage>(rawMessageString) as T;
                    case MessageClassName.EspDeviceMessage:
                        return JsonConvert.DeserializeObject<EspDeviceMessage>(rawMessageString) as T;
                    case MessageClassName.EspDeviceIrMessage:
                        return JsonConvert.DeserializeObject<EspDeviceIrMessage>(rawMessageString) as T;
                    case MessageClassName.EspDeviceOnOffMessage:
                        return JsonConvert.DeserializeObject<EspDeviceOnOffMessage>(rawMessageString) as T;
                    case MessageClassName.EspThermostatMessage:
                        return JsonConvert.DeserializeObject<EspThermostatMessage>(rawMessageString) as T;
                    case MessageClassName.EspDeviceAlertMessage:
                        return JsonConvert.DeserializeObject<EspDeviceAlertMessage>(rawMessageString) as T;
                    case MessageClassName.EventMessage:
                        return JsonConvert.DeserializeObject<EventMessage>(rawMessageString) as T;
                    case MessageClassName.GestureEventMessage:
                        return JsonConvert.DeserializeObject<GestureEventMessage>(rawMessageString) as T;
                    case MessageClassName.IrRemoteMessage:
                        return JsonConvert.DeserializeObject<IrRemoteMessage>(rawMessageString) as T;
                    case MessageClassName.AlexaMessage:
                        return JsonConvert.DeserializeObject<AlexaMessage>(rawMessageString) as T;
                    case MessageClassName.EspRgbMessage:
                        return JsonConvert.DeserializeObject<EspRgbMessage>(rawMessageString) as T;
                    default:
                        // Reached for DeviceMessageBase (0) and for numbers outside the enum,
                        // parsing once more as T.
                        return JsonConvert.DeserializeObject<T>(rawMessageString);
                }              
            }
            catch(Exception)
            {
                return null;
            }
        }     
    }
}
