/*
 * Describes one point of a device and derives its display text, image and fallback name from
 * PointType, IsActive, State and DimmerSteps. IsActive, State, DimmerSteps and IsSelected raise
 * change notifications when set; PointType and Name do not. StateText, DevicePointImage,
 * PointTypeDescription, ParentDeviceUniqueId and IsSelected carry Ignore, so SQLite does not store
 * them.
 */
namespace Torbelix.Automation.Mobile.Client.Models
{
	using Torbelix.Automation.Pcl.Common;
    using Torbelix.Automation.Pcl.Common.Models;
    using SQLite;

    public class DevicePointModel : ModelBase
    {
		private DevicePointType _pointType;
		private string _name;
		private bool _isActive;
		private bool _state;
		private int _dimmerSteps;
		private bool _isSelected;
		/// <summary>
		/// UniqueId here is an int, unlike the string UniqueId on DeviceModel.
		/// </summary>
		public int UniqueId { get; set; }
		public DevicePointType PointType
		{
			get
			{
				return _pointType;
			}
			// PointTypeDescription is not stored, so it is rebuilt only through this setter.
			set
			{
				_pointType = value;
				// No change notification is raised for PointType or its description.
				PointTypeDescription = _pointType.GetTorbelixDeviceName();
			}
		}
		public string DeviceName { get; set; }
		/// <summary>
		/// A blank name falls back to a label for the point type; types not listed return the blank
		/// value as it is.
		/// </summary>
		public string Name
		{
			get
			{
				// The fallback label is computed on each read and never written back to _name, so
				// setting a real name later replaces it.
				if (string.IsNullOrWhiteSpace(_name))
				{
					if (_pointType == DevicePointType.On_Off)
						return "On Off Switch";
					else if (_pointType == DevicePointType.Dimmer)
						return "Dimmer";
					else if (_pointType == DevicePointType.IR_STB_TataSky)
						return "Tata Sky";
					else if (_pointType == DevicePointType.IR_STB_Airtel)
						return "Airtel Tv";
					else if (_pointType == DevicePointType.IR_STB_DishTv)
						return "Dish Tv";
					else if (_pointType == DevicePointType.IR_STB_VedioconDth)
						return "Videocon D2H";
					else if (_pointType == DevicePointType.Alert_On_Off)
						return "Enable Alerts";
				}
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		public int Pin { get; set; }
		public bool IsActive
		{
			get { return _isActive; }
			set { _isActive = value; RaisePropertyChanged(); }
		}
		public bool State
		{
			get { return _state; }
			set { _state = value; RaisePropertyChanged(); }
		}

		[Ignore]
		public string StateText
		{
			get
			{
				// IsActive is checked first, so an inactive On_Off point reads "Unknown" even when
				// State is true.
				if (!IsActive)
				{
					return "Unknown";
				}
				else if (PointType == DevicePointType.On_Off)
				{
					return State ? "ON" : "OFF";
				}
				else if (PointType == DevicePointType.Dimmer)
				{
					// Dimmers show the raw step count with no unit, for example 7 becomes "7".
					return DimmerSteps.ToString();
				}
				return "Unknown";
			}
		}

		[Ignore]
		public string DevicePointImage
		{
			get
			{
				// Thermostat points share the dimmer image, and types with no branch, such as
				// Alert_On_Off, get null.
				if (_pointType == DevicePointType.On_Off)
				{
					return "onoff_50.png";
				}
				else if (_pointType == DevicePointType.Dimmer || _pointType == DevicePointType.Thermostat)
				{
					return "dimmer_50.png";
				}
				else if (_pointType == DevicePointType.IR_STB_TataSky)
				{
					return "tatasky_60.png";
				}
				else if (_pointType == DevicePointType.IR_STB_Airtel)
				{
					return "airtel_50.png";
				}
				else if (_pointType == DevicePointType.IR_STB_DishTv)
				{
					return "dt_50.png";
				}
				
				return null;
			}
			// Assigned values are discarded; the getter always derives the image from the point
			// type.
			private set { }
		}

		public int DimmerSteps
		{
			get { return _dimmerSteps; }
			set { _dimmerSteps = value; RaisePropertyChanged(); }
		}
		/// <summary>
		/// Not stored; the Keypad page reads it as the target device when it sends IR codes.
		/// </summary>
		[Ignore]
		public string ParentDeviceUniqueId { get; set; }
		[Ignore]
		public string PointTypeDescription { get; set; }
		[Ignore]
		public bool IsSelected 
		{
			get { return _isSelected; }
			set { _isSelected = value; RaisePropertyChanged(); }
		}

	}
}
