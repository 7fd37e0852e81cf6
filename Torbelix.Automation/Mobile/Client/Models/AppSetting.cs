/*
 * Keeps the hub's name, IP address and key as bindable settings whose setters each raise a change
 * notification, and records an IR device's profile type, protocol and bit count.
 */
namespace Torbelix.Automation.Mobile.Client.Models
{
    using SQLite;
    public class AppSetting : ModelBase
    {
        private string _hubName;
        private string _hubIp;
        private string _hubKey;

        public string HubName
        {
            get { return _hubName; }
            set { _hubName = value; RaisePropertyChanged(); }
        }
        public string HubIpAddress
        {
            get { return _hubIp; }
            set { _hubIp = value; RaisePropertyChanged();}
        }

		public string HubKey
		{
			get { return _hubKey; }
			set { _hubKey = value; RaisePropertyChanged(); }
		}
	}

    /// <summary>
    /// Plain auto-properties, so changes here raise no notification.
    /// </summary>
    public class IrDeviceProfile : ModelBase
    {
        public Pcl.Common.IR.STB.IRProfileType ProfileType { get; set; }
        public Pcl.Common.IR.STB.StbIRProtocolType Protocol { get; set; }
        public int Bits { get; set; }
    }
}
