/*
 * Supplies the fixed set of room pictures as selectable items, each with a file name and initially
 * unselected, for use as a gallery ItemsSource.
 */
using System.Collections.Generic;

namespace Torbelix.Automation.Mobile.Client.Controls
{
    /// <summary>
    /// A collection of predefined images for selection of room image
    /// </summary>
    public static class RoomImages
    {
        /// <summary>
        /// Gets an <see cref="IEnumerable{ImageSelectionItem}"/> with predefined images:
        /// </summary>
        public static IEnumerable<ImageSelectionItem> GetAvailableRoomImages()
        {
            // A new list is built on each call, so selection flags set on one result never carry
            // over into another.
            IList<ImageSelectionItem> items = new List<ImageSelectionItem>();

            items.Add(new ImageSelectionItem() { ImageSource = "bedroom_100.png" });
            items.Add(new ImageSelectionItem() { ImageSource = "bathroom_100.png" });
            items.Add(new ImageSelectionItem() { ImageSource = "livingroom_100.png" });
            items.Add(new ImageSelectionItem() { ImageSource = "garage_100.png" });
            items.Add(new ImageSelectionItem() { ImageSource = "toilet_100.png" });
            items.Add(new ImageSelectionItem() { ImageSource = "study_100.png" });
            items.Add(new ImageSelectionItem() { ImageSource = "kitchen_100.png" });
            // This last entry's file name lacks the size suffix shared by the other seven.
            items.Add(new ImageSelectionItem() { ImageSource = "room.png" });
            
            // The concrete list is returned as IEnumerable<ImageSelectionItem>, which lets
            // ImageGalleryControl's selection handler cast it back and clear every item.
            return items;
        }
    }
}
