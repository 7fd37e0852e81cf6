/*
 * Checks topic building and the set-top-box IR code tables. ToMqttTopic puts a hub id into the
 * topic only where the topic has a slot for one, and an Unknown topic gives null. Each mapping's
 * GetCode returns timings for a listed button. A button listed without timings gets an empty array
 * from the raw tables and null from the coded table. A button that is not listed gets null from
 * every table.
 */
using Torbelix.Automation.Pcl.Common.Communication.Mqtt;
using Torbelix.Automation.Pcl.Common.IR.STB;
using Torbelix.Automation.Pcl.Common.IR.STB.Mappings;
using Xunit;

namespace Torbelix.Automation.Tests.PclCommon
{
    public class TopicAndIrCodeTests
    {
        [Fact]
        public void ToMqttTopic_FillsTheHubSlotOnlyWhereThereIsOne()
        {
            // The hub id takes a different position in each topic: second for commands, last for
            // feedback.
            Assert.Equal("torbelix/hub7/command/device", MqttTopicType.ClientToHub_DeviceCommand.ToMqttTopic("hub7"));
            Assert.Equal("torbelix/feedback/device/info/hub7", MqttTopicType.HubToClient_DeviceInfoFeedback.ToMqttTopic("hub7"));
            // This topic has no hub slot, so the given id is ignored.
            Assert.Equal("torbelix/devicecommand/device/command", MqttTopicType.HubToDevice_DeviceCommand.ToMqttTopic("hub7"));
            // With no id given, the slot stays empty, which leaves two slashes in a row.
            Assert.Equal("torbelix//reply/hub/info", MqttTopicType.HubToClient_HubInfoReply.ToMqttTopic());
            Assert.Null(MqttTopicType.Unknown.ToMqttTopic("hub7"));
        }

        [Fact]
        public void IrTables_GiveTimingsEmptyOrNull()
        {
            // The coded TataSky table gives a single value per button. The other tables give a
            // timing sequence, and only its first entry is checked.
            Assert.Equal(new uint[] { 12582924 }, TataSkyCodesMapping.GetCode(STbIrButtonType.OnOff));
            Assert.Equal(2600u, TataSkyRawCodesMapping.GetCode(STbIrButtonType.Key_1)[0]);
            Assert.Equal(500u, AirtelCodesMapping.GetCode(STbIrButtonType.Volume_Up)[0]);
            Assert.Equal(800u, DishTvCodesMapping.GetCode(STbIrButtonType.OnOff)[0]);

            // Listed without timings: the raw tables give an empty array, the coded table null.
            Assert.Empty(TataSkyRawCodesMapping.GetCode(STbIrButtonType.Record));
            Assert.Empty(AirtelCodesMapping.GetCode(STbIrButtonType.Mute));
            Assert.Empty(DishTvCodesMapping.GetCode(STbIrButtonType.Tv));
            Assert.Null(TataSkyCodesMapping.GetCode(STbIrButtonType.Record));

            // Key_Ok is in none of the four tables, so each one gives null.
            foreach (var unlisted in new System.Func<STbIrButtonType, uint[]>[] { TataSkyCodesMapping.GetCode, TataSkyRawCodesMapping.GetCode, AirtelCodesMapping.GetCode, DishTvCodesMapping.GetCode })
            {
                Assert.Null(unlisted(STbIrButtonType.Key_Ok));
            }
        }
    }
}
