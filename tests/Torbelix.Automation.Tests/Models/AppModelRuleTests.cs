/*
 * Pins the display rules of the client-side models and value converters. The tests set a type on
 * DeviceModel, DevicePointModel or EventAction and read back the default name, image, description
 * or text that the type fills in. They also show that a value set explicitly is kept. For
 * BoolInvertConverter, ErrorToVisibleConverter and SwitchTextConverter, the tests cover bools,
 * strings, null and other objects.
 */
using System.Globalization;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Mobile.Client.Views.Converters;
using Torbelix.Automation.Pcl.Common.Models;
using Xunit;

namespace Torbelix.Automation.Tests.Models
{
    public class AppModelRuleTests
    {
        [Fact]
        public void DeviceModel_DefaultsPerTypeKeepWhatIsSet()
        {
            // SmartTouchBoard is the one type here that fills all three defaults: image, name and
            // description.
            var board = new DeviceModel { DeviceType = DeviceType.SmartTouchBoard };
            Assert.Equal(("smartBoard.png", "Smart Touch Board", "Customisable Touch Board"), (board.DeviceImage, board.Name, board.DeviceDescription));
            Assert.Equal("hpRelay.png", new DeviceModel { DeviceType = DeviceType.ESP_Dimmer }.DeviceImage);
            Assert.Equal("thermostat_50.png", new DeviceModel { DeviceType = DeviceType.ESP_AC_Thermostat }.DeviceImage);
            // ESP_AC_Controller gets no default image, unlike the AC thermostat above it.
            Assert.Null(new DeviceModel { DeviceType = DeviceType.ESP_AC_Controller }.DeviceImage);

            // Name and DeviceImage are set before DeviceType in the initializer, so the type's
            // setter runs last and still keeps them. The smoke detector leaves the description
            // null.
            var named = new DeviceModel { Name = "Hall", DeviceImage = "own.png", DeviceType = DeviceType.ESP_SmokeDetector };
            Assert.Equal(("own.png", "Hall", null), (named.DeviceImage, named.Name, named.DeviceDescription));
        }

        [Fact]
        public void DevicePointModel_NameStateTextAndImage()
        {
            // A whitespace-only name counts as unset and is replaced by the type's default. An
            // explicit name such as Lamp is kept, and Wl_Dimmer has no default, so its name stays
            // null.
            Assert.Equal("On Off Switch", new DevicePointModel { PointType = DevicePointType.On_Off, Name = " " }.Name);
            Assert.Equal("Dish Tv", new DevicePointModel { PointType = DevicePointType.IR_STB_DishTv }.Name);
            Assert.Equal("Lamp", new DevicePointModel { PointType = DevicePointType.On_Off, Name = "Lamp" }.Name);
            Assert.Null(new DevicePointModel { PointType = DevicePointType.Wl_Dimmer }.Name);

            // Without IsActive the text is Unknown even when State is true. Once active, On_Off
            // shows ON, and Dimmer shows DimmerSteps as a number, so 60 gives "60".
            Assert.Equal("Unknown", new DevicePointModel { PointType = DevicePointType.On_Off, State = true }.StateText);
            Assert.Equal("ON", new DevicePointModel { PointType = DevicePointType.On_Off, IsActive = true, State = true }.StateText);
            Assert.Equal("60", new DevicePointModel { PointType = DevicePointType.Dimmer, IsActive = true, DimmerSteps = 60 }.StateText);
            // Wl_Dimmer has no state text of its own, so even an active point reads Unknown.
            Assert.Equal("Unknown", new DevicePointModel { PointType = DevicePointType.Wl_Dimmer, IsActive = true }.StateText);

            // Thermostat points share the dimmer image, and Gesture has no image, so its image is
            // null.
            Assert.Equal("dimmer_50.png", new DevicePointModel { PointType = DevicePointType.Thermostat }.DevicePointImage);
            Assert.Equal("tatasky_60.png", new DevicePointModel { PointType = DevicePointType.IR_STB_TataSky }.DevicePointImage);
            Assert.Null(new DevicePointModel { PointType = DevicePointType.Gesture }.DevicePointImage);
        }

        [Fact]
        public void EventAction_DisplayActionData()
        {
            Assert.Equal("ON", new EventAction { DevicePointType = DevicePointType.On_Off, OnOffState = true }.DisplayActionData);
            // Thermostat and Wl_Dimmer both show DimmLevel with a percent sign, so 30 gives "30%".
            // TemparatureLevel is ignored here.
            Assert.Equal("30%", new EventAction { DevicePointType = DevicePointType.Thermostat, DimmLevel = 30, TemparatureLevel = 24 }.DisplayActionData);
            Assert.Equal("30%", new EventAction { DevicePointType = DevicePointType.Wl_Dimmer, DimmLevel = 30 }.DisplayActionData);
            // Alert_On_Off falls outside these cases and gives an empty string, not null.
            Assert.Equal(string.Empty, new EventAction { DevicePointType = DevicePointType.Alert_On_Off, DimmLevel = 30 }.DisplayActionData);
        }

        [Fact]
        public void Converters_TreatNullAndJunkAsFalse()
        {
            var culture = CultureInfo.InvariantCulture;
            var invert = new BoolInvertConverter();
            // Only a real true is inverted to false. Both "junk" and null count as false, so they
            // come out true.
            Assert.Equal(false, invert.Convert(true, typeof(bool), null, culture));
            Assert.Equal(true, invert.Convert("junk", typeof(bool), null, culture));
            Assert.Equal(true, invert.Convert(null, typeof(bool), null, culture));

            var visible = new ErrorToVisibleConverter();
            // The string "True" is read as true and gives false, so the error view is visible only
            // when the value is not true.
            Assert.Equal(false, visible.Convert("True", typeof(bool), null, culture));
            Assert.Equal(true, visible.Convert(null, typeof(bool), null, culture));

            var text = new SwitchTextConverter();
            // The string "TRUE" is read as true whatever its case. A bool false and null both give
            // OFF.
            Assert.Equal("ON", text.Convert("TRUE", typeof(string), null, culture));
            Assert.Equal("OFF", text.Convert(false, typeof(string), null, culture));
            Assert.Equal("OFF", text.Convert(null, typeof(string), null, culture));
        }
    }
}
