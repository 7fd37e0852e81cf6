/*
 * Holds an image file name and a selection flag for one gallery entry, and raises PropertyChanged
 * when IsSelected is assigned so that two-way bindings see the change.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Torbelix.Automation.Mobile.Client.Controls
{
    public class ImageSelectionItem : INotifyPropertyChanged
    {
        private bool _isSelected;

        public string ImageSource { get; set; }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // No equality check is made, so the event fires on every assignment, even when the
                // value stays the same.
                _isSelected = value;

                RaisePropertyChanged();                
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
