/*
 * Describes a room that belongs to a hub through HubModelId; the constructor defaults RoomImage to
 * room.png, and the Devices list is left out of the table.
 */
using System.Collections.Generic;

namespace Torbelix.Automation.Mobile.Client.Models
{
	using SQLite;
	public class RoomModel : ModelBase
	{
		private string _roomImage;
		public RoomModel()
		{
			RoomImage = "room.png";
		}
		public string Name { get; set; }

		public string Description { get; set; }

		public int HubModelId { get; set; }
		public bool UseIcon { get; set; }

		public string RoomImage
		{
			get { return _roomImage; }
			set { _roomImage = value; RaisePropertyChanged(); }
		}

		[Ignore]
		public IEnumerable<DeviceModel> Devices { get; set; }
	}
}
