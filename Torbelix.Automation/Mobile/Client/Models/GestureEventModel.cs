/*
 * Maps a gesture device, known by id and unique id, to the point actions run for each of its
 * gestures: up, down, left, right and hold.
 */
using Torbelix.Automation.Mobile.Client.Controls;
using Torbelix.Automation.Pcl.Common.Models;
using SQLite;
using System.Collections.Generic;

namespace Torbelix.Automation.Mobile.Client.Models
{
	public class GestureEventModel : ModelBase
	{
		public string UniqueId { get; set; }

		public int GestureDeviceId { get; set; }
		public string GestureDeviceUniqueId { get; set; }

		public IEnumerable<GestureAction> UpGestureActions { get; set; }
		public IEnumerable<GestureAction> DownGestureActions { get; set; }
		public IEnumerable<GestureAction> LeftGestureActions { get; set; }
		public IEnumerable<GestureAction> RightGestureActions { get; set; }
		public IEnumerable<GestureAction> HoldGestureActions { get; set; }
	}

	/// <summary>
	/// Same command shape as EventAction, without the display names and selection flag, plus the
	/// GestureType it belongs to.
	/// </summary>
	public class GestureAction : ModelBase
	{
		public int EventId { get; set; }
		public int DeviceId { get; set; }
		public string DeviceUniqueId { get; set; }
		public int DevicePointId { get; set; }
		public DevicePointType DevicePointType { get; set; }
		public int DevicePointUniquePin { get; set; }
		public bool OnOffState { get; set; }
		public int DimmLevel { get; set; }
		public int TemparatureLevel { get; set; }
		public GestureType GestureType { get; set; }
	}
}
