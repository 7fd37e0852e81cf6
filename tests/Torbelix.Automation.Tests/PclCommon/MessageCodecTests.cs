/*
 * Round-trips the message classes through their byte codecs and checks how decoding fails.
 * CommandMessage and DevicePointStatesMessage use their own ToBytes and parse methods, and the
 * states message uses a length-prefixed binary layout. DeviceMessageBase subclasses go to JSON
 * with ToBytes and come back through ToDeviceMessageBase as their own runtime class. Bad or empty
 * input gives null, Unknown or DeviceMessageBase rather than an exception.
 */
using System.Linq;
using System.Text;
using Torbelix.Automation.Pcl.Common.AzureIot;
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using Torbelix.Automation.Pcl.Common.Models;
using Xunit;

namespace Torbelix.Automation.Tests.PclCommon
{
    public class MessageCodecTests
    {
        /// <summary>
        /// Broken JSON that every parser here must refuse, shared by the failure checks below.
        /// </summary>
        static readonly byte[] Junk = Encoding.UTF8.GetBytes("{not json");

        [Fact]
        public void CommandMessage_RoundTripsAndRejectsBadBytes()
        {
            // Every field is set to a value other than its default, so a field lost in the round
            // trip would show.
            var sent = new CommandMessage { MessageId = 7, DeviceName = "hall", PointType = DevicePointType.Dimmer, State = true, DimmerSteps = 60, Pin = 4, IsStateQueryMessage = true };
            var bytes = CommandMessage.ToBytes(sent);
            var back = CommandMessage.ToMessage(bytes);

            Assert.Equal((7, "hall", DevicePointType.Dimmer, true, 60, 4, true),
                (back.MessageId, back.DeviceName, back.PointType, back.State, back.DimmerSteps, back.Pin, back.IsStateQueryMessage));
            // A CommandMessage with nothing set does not encode and gives null.
            Assert.Null(CommandMessage.ToBytes(new CommandMessage()));
            Assert.Null(CommandMessage.ToMessage(null));
            // Dropping the last three bytes, or passing two unrelated bytes, gives null instead of
            // a partial message.
            Assert.Null(CommandMessage.ToMessage(bytes.Take(bytes.Length - 3).ToArray()));
            Assert.Null(CommandMessage.ToMessage(new byte[] { 1, 2 }));
        }

        [Fact]
        public void DevicePointStates_RoundTripAndSkipABadState()
        {
            var message = new DevicePointStatesMessage
            {
                DeviceName = "board",
                States = new[]
                {
                    new ControlState { Pin = 1, IsHigh = true, ControlType = DevicePointType.On_Off },
                    null,   // fails to encode: left out, and the count says two
                    new ControlState { Pin = 2, ControlType = DevicePointType.Dimmer, RegulatorValue = 40.5 }
                }
            };
            // Only the two good states come back, in their original order. The on/off state's
            // RegulatorValue reads 0.0 because it was never set.
            var back = DevicePointStatesMessage.ToDevicePointStatesMessage(DevicePointStatesMessage.ToBytes(message));
            Assert.Equal("board", back.DeviceName);
            Assert.Equal(new[] { (1, true, DevicePointType.On_Off, 0.0), (2, false, DevicePointType.Dimmer, 40.5) },
                back.States.Select(s => (s.Pin, s.IsHigh, s.ControlType, s.RegulatorValue)));

            // Two entries by their length prefix: a 3-byte state that cannot be read, then a good one.
            var good = ControlState.ToBytes(new ControlState { Pin = 9, IsHigh = true });
            var raw = new System.IO.MemoryStream();
            using (var w = new System.IO.BinaryWriter(raw))
            {
                // The layout is the device name as a BinaryWriter string, then the entry count,
                // then each entry as an int length followed by that many bytes.
                w.Write("x"); w.Write(2);
                w.Write(3); w.Write(new byte[] { 1, 2, 3 });
                w.Write(good.Length); w.Write(good);
            }
            var skipped = DevicePointStatesMessage.ToDevicePointStatesMessage(raw.ToArray());
            // The unreadable first entry is dropped, and the good entry after it still decodes, so
            // one state with Pin 9 remains.
            Assert.Equal(9, Assert.Single(skipped.States).Pin);
            // JSON bytes do not fit the binary layout, so the whole message is null.
            Assert.Null(DevicePointStatesMessage.ToDevicePointStatesMessage(Junk));
        }

        [Fact]
        public void DeviceMessages_ComeBackAsTheirOwnClass()
        {
            // The result of ToDeviceMessageBase must be the subclass itself, so thermostat fields
            // such as RoomTemperature survive.
            var thermostat = new EspThermostatMessage { ClientId = "c1", State = true, Temperature = 24, RoomTemperature = 27.5, MessageType = DeviceMessageType.DeviceStateInfo };
            var back = Assert.IsType<EspThermostatMessage>(thermostat.ToBytes().ToDeviceMessageBase());
            Assert.Equal(("c1", true, 24.0, 27.5, DeviceMessageType.DeviceStateInfo),
                (back.ClientId, back.State, back.Temperature, back.RoomTemperature, back.MessageType));

            // A combined flags value, Monday and Friday, round-trips as one value.
            var events = new EventMessage { Events = new[] { new EventModelInfo { Name = "Night", DaySelection = DaySelection.Monday | DaySelection.Friday } } };
            var eventBack = Assert.IsType<EventMessage>(events.ToBytes().ToDeviceMessageBase());
            Assert.Equal(("Night", DaySelection.Monday | DaySelection.Friday), (eventBack.Events.Single().Name, eventBack.Events.Single().DaySelection));

            var alert = new EspDeviceAlertMessage { EnableAlerts = true, AlertId = 3, DeviceType = DeviceType.ESP_SmokeDetector };
            // The alert flag is written under the JSON key "enableaterts", spelled as it is here.
            Assert.Contains("\"enableaterts\":true", Encoding.UTF8.GetString(alert.ToBytes()));
            // The class name and the device family can be read straight from the bytes without
            // decoding the whole message.
            Assert.Equal(MessageClassName.EspDeviceAlertMessage, alert.ToBytes().GetMessageClassName());
            Assert.Equal(DeviceFamily.ESP, new EspDeviceMessage { DeviceFamily = DeviceFamily.ESP }.ToBytes().GetDeviceFamily());

            // On junk, the family falls back to Unknown and the class name to DeviceMessageBase.
            Assert.Equal(DeviceFamily.Unknown, MessageSerialisationUtility.GetDeviceFamily(Junk));
            Assert.Equal(MessageClassName.DeviceMessageBase, MessageSerialisationUtility.GetMessageClassName(Junk));
            // The JSON literal null and a null array both decode to null.
            Assert.Null(Encoding.UTF8.GetBytes("null").ToDeviceMessageBase());
            Assert.Null(((byte[])null).ToDeviceMessageBase());
            // A class that does not derive from the requested one gives null.
            Assert.Null(thermostat.ToBytes().ToDeviceMessage());
        }
    }
}
