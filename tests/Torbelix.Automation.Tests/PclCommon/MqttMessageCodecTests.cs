/*
 * Round-trips the MQTT message classes through their JSON byte codecs. A TorbelixMqttMessage with
 * a nested device and point list, and a TorbelixEspIrMessage with a code array, must come back
 * intact. The test also checks that device family and routing fields can be read from bytes
 * directly, and that junk, blank or null input gives null or Unknown.
 */
using System.Linq;
using System.Text;
using Torbelix.Automation.Pcl.Common.Models;
using Torbelix.Automation.Pcl.Common.Mqtt.Messages;
using Xunit;

namespace Torbelix.Automation.Tests.PclCommon
{
    public class MqttMessageCodecTests
    {
        static readonly byte[] Junk = Encoding.UTF8.GetBytes("{not json");

        [Fact]
        public void MqttMessages_RoundTripAndRejectJunk()
        {
            var message = new TorbelixMqttMessage
            {
                ClientId = "phone", MessageType = TorbelixMqttMessageType.DeviceRegReplied, DeviceFamily = DeviceFamily.ESP,
                Device = new DeviceInfo { UniqueId = "d1", DeviceType = DeviceType.ESP_Dimmer, PointInfos = new[] { new DevicePointInfo { Pin = 5, PointType = DevicePointType.Wl_Dimmer } } }
            };
            var bytes = message.ToBytes();
            var back = bytes.ToTorbelixMqttMessage();
            // The nested DeviceInfo and its point array survive the trip, down to the single
            // point's Pin.
            Assert.Equal(("phone", TorbelixMqttMessageType.DeviceRegReplied, "d1", 5), (back.ClientId, back.MessageType, back.Device.UniqueId, back.Device.PointInfos.Single().Pin));
            Assert.Equal(DeviceFamily.ESP, SerialisationUtility.GetDeviceFamily(bytes));

            // CodeLength matches the two timings in Code. Bits is 0 for these raw timings.
            var ir = new TorbelixEspIrMessage { DeviceType = DeviceType.ESP_STB_IR, Code = new uint[] { 500, 250 }, CodeLength = 2, Bits = 0 };
            var irBack = ir.ToBytes().ToTorbelixMessage<TorbelixEspIrMessage>();
            Assert.Equal(new uint[] { 500, 250 }, irBack.Code);
            Assert.Equal((DeviceType.ESP_STB_IR, 2), (irBack.DeviceType, irBack.CodeLength));
            // The ESP shape reads the same routing fields from an MQTT message.
            Assert.Equal("phone", bytes.ToTorbelixEspMessage().ClientId);

            Assert.Null(Junk.ToTorbelixMqttMessage());
            // A whitespace-only body gives null, like junk JSON and a null array.
            Assert.Null(Encoding.UTF8.GetBytes("  ").ToTorbelixEspMessage());
            Assert.Null(((byte[])null).ToTorbelixMqttMessage());
            // A family that cannot be read falls back to Unknown.
            Assert.Equal(DeviceFamily.Unknown, SerialisationUtility.GetDeviceFamily(Junk));
        }
    }
}
