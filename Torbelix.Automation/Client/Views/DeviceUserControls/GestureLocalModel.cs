/*
 * Holds the identity of a gesture device and one list of GestureActionInfo per gesture direction,
 * used to seed the tabs of the gesture setup page. Each list property calls RaisePropertyChanged
 * only when the whole list is replaced; adding or removing items inside a list goes through no
 * setter and raises nothing here.
 */
using System.Collections.Generic;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Pcl.Common.Models;

namespace Torbelix.Automation.Client.Views.DeviceUserControls
{
    public class GestureLocalModel : ModelBase
    {
        public string UniqueId { get; set; }

        public int GestureDeviceId { get; set; }

        public string GestureDeviceUniqueId { get; set; }

        /// <summary>
        /// Each backing list starts empty, so a fresh model yields five empty tabs; a list is null
        /// only if a caller assigns null through its setter.
        /// </summary>
        private IList<GestureActionInfo> _upGestureActions = new List<GestureActionInfo>();

        public IList<GestureActionInfo> UpGestureActions
        {
            get { return _upGestureActions; }
            // The name passed to RaisePropertyChanged matches the property, so listeners on
            // UpGestureActions are told of the new list; the other four setters follow the same
            // pattern.
            set
            {
                _upGestureActions = value;
                RaisePropertyChanged(nameof(UpGestureActions));
            }
        }

        private IList<GestureActionInfo> _downGestureActions = new List<GestureActionInfo>();

        public IList<GestureActionInfo> DownGestureActions
        {
            get { return _downGestureActions; }
            set
            {
                _downGestureActions = value;
                RaisePropertyChanged(nameof(DownGestureActions));
            }
        }

        private IList<GestureActionInfo> _leftGestureActions = new List<GestureActionInfo>();

        public IList<GestureActionInfo> LeftGestureActions
        {
            get { return _leftGestureActions; }
            set
            {
                _leftGestureActions = value;
                RaisePropertyChanged(nameof(LeftGestureActions));
            }
        }

        private IList<GestureActionInfo> _rightGestureActions = new List<GestureActionInfo>();

        public IList<GestureActionInfo> RightGestureActions
        {
            get { return _rightGestureActions; }
            set
            {
                _rightGestureActions = value;
                RaisePropertyChanged(nameof(RightGestureActions));
            }
        }

        private IList<GestureActionInfo> _holdGestureActions = new List<GestureActionInfo>();

        public IList<GestureActionInfo> HoldGestureActions
        {
            get { return _holdGestureActions; }
            set
            {
                _holdGestureActions = value;
                RaisePropertyChanged(nameof(HoldGestureActions));
            }
        }
    }
}
