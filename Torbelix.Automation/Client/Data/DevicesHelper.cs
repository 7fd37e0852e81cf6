/*
 * Reads the devices of the hub currently selected in App from the App database, and turns a
 * filtered subset of them into a dictionary keyed by list position. GetDevicesDictionary calls
 * GetAllDevices, so both return null when no hub is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Pcl.Common.Models;

namespace Torbelix.Automation.Client.Data
{
    public static class DevicesHelper
    {
        public static IEnumerable<DeviceModel> GetAllDevices()
        {
            var hub = App.SelecedHub;
            if (hub == null)
                return null;
            return App.Database.GetAllDevices(hub, false);
        }
        public static IDictionary<int, DeviceModel> GetDevicesDictionary()
        {
            IEnumerable<DeviceModel> devices = GetAllDevices();
            // When no hub is selected, the caller gets null rather than an empty dictionary.
            if (devices == null)
                return null;

            // Only switches, dimmers and boards of these types, and MotionSensor, are kept; every
            // other device type is left out.
            var filteredDevices = devices.Where(d => (d.DeviceType == DeviceType.LP_On_Off)
                                          || (d.DeviceType == DeviceType.HP_On_Off)
                                          || (d.DeviceType == DeviceType.MotionSensor)
                                          || (d.DeviceType == DeviceType.Dimmer)
                                          || (d.DeviceType == DeviceType.SmartTouchBoard)
                                          || (d.DeviceType == DeviceType.ESP_HP_OnOff)
                                          || (d.DeviceType == DeviceType.ESP_LP_OnOff)
                                          || (d.DeviceType == DeviceType.ESP_Dimmer)
                                          || (d.DeviceType == DeviceType.ESP_TouchBoard)).ToList();

            // Keys are zero-based positions in the filtered order, not device identifiers: with
            // three devices kept, they map to keys 0, 1 and 2.
            var deviceDictionary = new Dictionary<int, DeviceModel>();
            for (int i = 0; i < filteredDevices.Count(); i++)
            {
                deviceDictionary.Add(i, filteredDevices.ElementAt(i));
            }

            return deviceDictionary;
        }
    }
}
