/*
 * Covers the rules kept by the shared models and enum helpers. The tests check the display name,
 * description and image file looked up from a value's description attribute. They also cover
 * parsing of comma-separated IR key codes, the action text for each point type, the description
 * that DeviceInfo takes from its type, and when a HubInfo counts as valid.
 */
using Torbelix.Automation.Pcl.Common;
using Torbelix.Automation.Pcl.Common.Discovery;
using Torbelix.Automation.Pcl.Common.IR.STB;
using Torbelix.Automation.Pcl.Common.Models;
using Xunit;

namespace Torbelix.Automation.Tests.PclCommon
{
    public class ModelRuleTests
    {
        [Fact]
        public void TorbelixDescription_Lookups()
        {
            // One enum value can hold a separate display name and a longer description.
            Assert.Equal("Thermostat", DeviceType.ESP_AC_Thermostat.GetTorbelixDeviceName());
            Assert.Equal("Smart AC Cooling System", DeviceType.ESP_AC_Thermostat.GetTorbelixDescription());
            Assert.Equal("DishTv", IRProfileType.STB_DishTv.GetTorbelixDescriptionImageFileName());
            // A display name alone leaves the description empty, not the member name.
            Assert.Equal(string.Empty, DevicePointType.Dimmer.GetTorbelixDescription());
            // Every point type has a number of its own, so each reads back under its own name.
            Assert.Equal("IR Blaster", DevicePointType.GenericIR_Blaster.GetTorbelixDeviceName());
            Assert.Equal("Gesture Sensor", DevicePointType.Gesture.GetTorbelixDeviceName());

            // For a gesture, the name and the description both read Left, and no image file is
            // given, so the image is null.
            Assert.Equal("Left", GestureType.Left.GetTorbelixDeviceName());
            Assert.Equal("Left", GestureType.Left.GetTorbelixDescription());
            Assert.Null(GestureType.Left.GetTorbelixDescriptionImageFileName());
            // A value cast from a number, here 3, gets no attribute, and the lookup gives null.
            Assert.Null(((DaySelection)3).GetTorbelixDescriptionAttribute());
        }

        [Fact]
        public void KeyCodeStr_KeepsTheNumbersOnly()
        {
            // The part "abc" is not a number, so it is dropped. The others keep their order.
            var code = new IrRemoteCodeInfo { KeyCodeStr = "500,250,abc,300" };
            Assert.Equal(new uint[] { 500, 250, 300 }, code.KeyCode);
            // A whitespace-only string leaves the earlier KeyCode as it was instead of clearing
            // it.
            code.KeyCodeStr = " ";
            Assert.Equal(new uint[] { 500, 250, 300 }, code.KeyCode);
        }

        [Fact]
        public void DisplayActionData_ByPointType()
        {
            Assert.Equal("ON", new GestureActionInfo { DevicePointType = DevicePointType.On_Off, OnOffState = true }.DisplayActionData);
            // On_Off shows OFF when OnOffState is false. Both dimmer kinds show DimmLevel as a
            // percentage.
            Assert.Equal("OFF", new GestureActionInfo { DevicePointType = DevicePointType.On_Off }.DisplayActionData);
            Assert.Equal("40%", new GestureActionInfo { DevicePointType = DevicePointType.Dimmer, DimmLevel = 40 }.DisplayActionData);
            Assert.Equal("75%", new GestureActionInfo { DevicePointType = DevicePointType.Wl_Dimmer, DimmLevel = 75 }.DisplayActionData);
            // Thermostat gives no text here, whereas EventAction shows a thermostat's DimmLevel.
            Assert.Equal(string.Empty, new GestureActionInfo { DevicePointType = DevicePointType.Thermostat, OnOffState = true }.DisplayActionData);
        }

        [Fact]
        public void DeviceInfo_TypeSetsDescription_AndHubInfoValidity()
        {
            var device = new DeviceInfo { DeviceTypeDescription = "old" };
            // Setting DeviceType replaces a description that was set earlier, here "old", with the
            // type's own text.
            device.DeviceType = DeviceType.ESP_STB_IR;
            Assert.Equal("STB Controller", device.DeviceTypeDescription);

            // IsValid needs a non-blank Name and an IpAddress; a whitespace name or a missing
            // address fails.
            Assert.True(new HubInfo { Name = "Hub", IpAddress = "127.0.0.1" }.IsValid);
            Assert.False(new HubInfo { Name = " ", IpAddress = "127.0.0.1" }.IsValid);
            Assert.False(new HubInfo { Name = "Hub" }.IsValid);
        }
    }
}
