/*
 * Builds a horizontal row of toggle buttons, one per DaySelection value other than None, and keeps
 * SelectedDays as a bitwise combination of the days whose buttons are on. Each button carries its
 * day in CommandParameter, and its StateChanged handler reads that day back to set or clear the
 * matching bit. SelectedDays is bindable, so the combined value can be data-bound, but changing it
 * from outside does not change the buttons' states here.
 */
using System;
using System.Linq;
using Torbelix.Automation.Mobile.Client;
using Torbelix.Automation.Pcl.Common.IR.STB;
using Torbelix.Automation.Pcl.Common.Models;
using Xamarin.Forms;
using XLabs.Forms;

namespace Torbelix.Automation.Mobile.Client.Controls
{
    public class DaySelectionControl : ContentView
    {
        #region Bindable properties

        /// <summary>
        /// The default is None, so a new control reports no days until a button is switched on.
        /// </summary>
        public static readonly BindableProperty SelectedDaysProperty =
            BindableProperty.Create<DaySelectionControl, DaySelection>(w => w.SelectedDays, DaySelection.None);

        #endregion

        public DaySelectionControl()
        {
            Init();
        }

        private void Init()
        {
            // FromRgba with int arguments scales each by 255, so an alpha of 20 gives a mostly
            // transparent gray behind the row.
            var stackLayout = new StackLayout()
            {
                Padding = new Thickness(10, 4),
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.FromRgba(192, 192, 192, 20)
            };
            this.Content = stackLayout;

            // The order in which the enum's values are returned sets the left-to-right order of
            // the buttons.
            var daySelections = Enum.GetValues(typeof(DaySelection)).Cast<DaySelection>();
            foreach (var daySelection in daySelections)
            {
                if(daySelection == DaySelection.None)
                    continue;
                // The label is the first character of the value's name, upper-cased, so values
                // whose names begin alike get the same label.
                var dayTitle = daySelection.ToString().Substring(0, 1).ToUpperInvariant();
                TorbelixToggleButton dayButton = new TorbelixToggleButton()
                {
                    OnStateText = dayTitle,
                    OffStateText = dayTitle,
                    OnStateBackgroundColor = Color.Green,
                    OffStateBackgroundColor = Color.White,
                    BackgroundColor = Color.White,
                    Text = dayTitle,
                    CommandParameter = daySelection,
                    WidthRequest= 38
                };
                dayButton.StateChanged += OnDayButtonStateChanged;
                stackLayout.Children.Add(dayButton);
            }
        }

        private void OnDayButtonStateChanged(object sender, bool state)
        {
            var dayButton = sender as TorbelixToggleButton;
            if (dayButton == null || dayButton.CommandParameter == null)
                return;
            // CommandParameter holds the enum value set in Init, and parsing its name back gives
            // this button's single day.
            var daySelection = (DaySelection)Enum.Parse(typeof(DaySelection), dayButton.CommandParameter.ToString());
            if (state)
            {
                // Switching on ORs in this day's bit and leaves the other selected days as they
                // are.
                SelectedDays |= daySelection;
            }
            else
            {
                // Switching off ANDs with the complement, clearing only this day's bit.
                SelectedDays &= ~daySelection;
            }
        }

        public DaySelection SelectedDays
        {
            get { return (DaySelection)GetValue(SelectedDaysProperty); }
            set { SetValue(SelectedDaysProperty, value); }
        }
    }
}
