/*
 * Holds one device record for the SQLite store, with its points, selection flag and image marked
 * Ignore so they are not saved. Assigning DeviceType fills in a default image and, when Name is
 * blank, a default name and description from the type. Because the setter reads DeviceImage and
 * Name, whether the defaults apply depends on whether those were set before DeviceType.
 */
using Torbelix.Automation.Pcl.Common;
using Torbelix.Automation.Pcl.Common.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Torbelix.Automation.Mobile.Client.Models
{
    using SQLite;

    public class DeviceModel : ModelBase
    {
        /// <summary>
        /// Only the DeviceType setter writes this field, so every assignment through the property
        /// runs the default checks, even when the value is unchanged.
        /// </summary>
        private DeviceType deviceType;
         
        public string UniqueId { get; set; }
        /// <summary>
        /// The image and name defaults are applied only when those values are still blank, so
        /// setting DeviceType after them keeps any values already set. DeviceDescription is
        /// overwritten only together with a blank Name.
        /// </summary>
        public DeviceType DeviceType
        {
            get
            {
                return this.deviceType;
            }
            set
            {
                // The field is stored first so the branches below and the name lookup read the new
                // type.
                deviceType = value;
                if (string.IsNullOrWhiteSpace(this.DeviceImage))
                {
                    
                    // Types without a branch leave DeviceImage blank, so a later DeviceType
                    // assignment will try again; for example ESP_SmokeDetector gives
                    // "smoke_50.png".
                    if (deviceType == DeviceType.SmartTouchBoard)
                    {
                        this.DeviceImage =  "smartBoard.png";
                    }
                    else if (deviceType == DeviceType.HP_On_Off || deviceType == DeviceType.ESP_HP_OnOff)
                    {
                        this.DeviceImage = "hpRelay.png";
                    }
                    else if (deviceType == DeviceType.Dimmer || deviceType == DeviceType.ESP_Dimmer)
                    {
                        // Dimmers use the same image as relays.
                        this.DeviceImage = "hpRelay.png";
                    }
                    else if (deviceType == DeviceType.ESP_STB_IR)
                    {
                        this.DeviceImage = "irDevice_50.png";
                    }
                    else if (deviceType == DeviceType.ESP_TouchBoard || deviceType == DeviceType.ESP_BoardController)
                    {
                        this.DeviceImage = "sb50.png";
                    }
                    else if (deviceType == DeviceType.ESP_AC_Thermostat)
                    {
                        this.DeviceImage = "thermostat_50.png";
                    }
					else if (deviceType == DeviceType.ESP_LaserDevice)
					{
						this.DeviceImage = "laser_50.png";
					}
					else if (deviceType == DeviceType.ESP_GasLeakageDetector)
					{
						this.DeviceImage = "gas_50.png";
					}
					else if (deviceType == DeviceType.ESP_SmokeDetector)
					{
						this.DeviceImage = "smoke_50.png";
					}
					else if (deviceType == DeviceType.GestureSensor)
                    {
                        this.DeviceImage = "gesture_50.png";
                    }
					else if (deviceType == DeviceType.IRBlaster)
					{
						this.DeviceImage = "Irblaster_50.png";
					}
					else if (deviceType == DeviceType.GestureSensor_IRBlaster)
					{
						this.DeviceImage = "ir_gesture_50.png";
					}
				}
				// For example, a device already named "Hall" whose type changes to Dimmer keeps
				// both its name and its earlier description.
				if (string.IsNullOrWhiteSpace(Name))
				{
					Name = deviceType.GetTorbelixDeviceName();
					DeviceDescription = deviceType.GetTorbelixDescription();
				}
			}
        }
		public string DeviceDescription { get; set; }

		public string HostName { get; set; }

        public string IpAddress { get; set; }
        public int RoomId { get; set; }
        public string Name { get; set; }
        public int HubModelId { get; set; }
        /// <summary>
        /// Not stored, so the SQLite load does not fill Points; it must be assigned separately.
        /// </summary>
        [Ignore]
        public IEnumerable<DevicePointModel> Points { get; set; }
        [Ignore]
        public bool IsSelected { get; set; }
		/// <summary>
		/// DeviceImage is not stored, so after loading it is blank and is filled in again when
		/// DeviceType is set.
		/// </summary>
		[Ignore]
		public string DeviceImage { get; set; }
	}
}
