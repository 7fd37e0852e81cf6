/*
 * Stores a hub's name, IP address, key and description, with each setter raising a change
 * notification for bound views; the hub's identity is the inherited auto-increment Id.
 */
namespace Torbelix.Automation.Mobile.Client.Models
{
	using SQLite;

	public class HubModel : ModelBase
	{
		private string _hubName;
		private string _hubIp;
		private string _hubKey;
		private string _hubDescription;
		public string HubName
		{
			get { return _hubName; }
			set { _hubName = value; RaisePropertyChanged(); }
		}
		public string HubIpAddress
		{
			get { return _hubIp; }
			set { _hubIp = value; RaisePropertyChanged(); }
		}

		public string HubKey
		{
			get { return _hubKey; }
			set { _hubKey = value; RaisePropertyChanged(); }
		}
		public string Description
		{
			get { return _hubDescription; }
			set { _hubDescription = value; RaisePropertyChanged(); }
		}
	}
}
