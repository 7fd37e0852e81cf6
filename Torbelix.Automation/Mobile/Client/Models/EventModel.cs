/*
 * Models an event with a name, description, date, time, recurrence flag and day selection, plus
 * the device-point actions it triggers. EventModel's setters raise change notifications except for
 * UniqueId and DeviceActions. The action list is excluded from the event's table, so actions are
 * loaded and saved on their own and tie back to their event through EventId.
 */
using System;
using System.Collections.Generic;
using Torbelix.Automation.Mobile.Client.Controls;
using Torbelix.Automation.Pcl.Common.Models;

namespace Torbelix.Automation.Mobile.Client.Models
{
	using Newtonsoft.Json;
    using SQLite;
    public class EventModel : ModelBase
    {
		private string _name;
		private string _description;
		private bool _isRecurring;
		private TimeSpan _time;
		private DateTime _date;
		private DaySelection _daySelection;

		public string UniqueId { get; set; }
		public string Name
		{
			get { return _name; }
			set { _name = value; RaisePropertyChanged(); }
		}
		public string Description
		{
			get { return _description; }
			set { _description = value; RaisePropertyChanged(); }
		}
		public bool IsRecurring
		{
			get { return _isRecurring; }
			set { _isRecurring = value; RaisePropertyChanged(); }
		}
		public TimeSpan Time
		{
			get { return _time; }
			set { _time = value; RaisePropertyChanged(); }
		}
		public DateTime Date
		{
			get { return _date; }
			set { _date = value; RaisePropertyChanged(); }
		}

		public DaySelection DaySelection
		{
			get { return _daySelection; }
			set { _daySelection = value; RaisePropertyChanged(); }
		}

		/// <summary>
		/// Excluded from the SQLite mapping, so after a plain load this list stays null until the
		/// caller fills it.
		/// </summary>
		[Ignore]
		public IEnumerable<EventAction> DeviceActions { get; set; }
	}

	/// <summary>
	/// One device-point command that names its point both by numeric ids and by the device unique
	/// id and pin; none of these properties raise change notifications.
	/// </summary>
	public class EventAction : ModelBase
	{
		public int EventId { get; set; }
		public int DeviceId { get; set; }
		public string DeviceUniqueId { get; set; }
		public int DevicePointId { get; set; }
		public int DevicePointUniquePin { get; set; }
		public bool OnOffState { get; set; }
		public int DimmLevel { get; set; }
		public int TemparatureLevel { get; set; }
		public DevicePointType DevicePointType { get; set; }
		public DeviceType DeviceType { get; set; }

        public string DeviceName { get; set; }
        public string PointName { get; set; }

		/// <summary>
		/// Not marked Ignore, so the selection flag is mapped like the other properties.
		/// </summary>
		public bool IsSelected { get; set; }

        /// <summary>
        /// Dimmers (wired or wireless) and temperature points all show DimmLevel, for example 40 as "40%";
        /// TemparatureLevel is never shown here, and other types show an empty string.
        /// </summary>
        public string DisplayActionData
        {
            get
            {
                // On_Off points read only OnOffState, so true shows "ON" whatever DimmLevel holds.
                if (DevicePointType == DevicePointType.On_Off)
                    return OnOffState ? "ON" : "OFF";
                if (DevicePointType == DevicePointType.Dimmer || DevicePointType == DevicePointType.Wl_Dimmer || DevicePointType == DevicePointType.Thermostat)
                    return DimmLevel.ToString() + "%";
                return string.Empty;

            }
        }
	}
}
