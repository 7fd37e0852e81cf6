/*
 * Shows one ImageSelectionControl per item of a bindable ItemsSource inside a WrapLayout and
 * coordinates their selection. Assigning ItemsSource rebuilds all child views, and each view binds
 * its image to the item's ImageSource and its selection two-way to the item's IsSelected. When a
 * child reports a selection change, the handler clears IsSelected on every item, reapplies the
 * reported state to the sender, and publishes the sender's item as SelectedImageItem, or null when
 * it was deselected.
 */
using Torbelix.Automation.Mobile.Client.Models;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;
using XLabs.Forms.Controls;

namespace Torbelix.Automation.Mobile.Client.Controls
{
    /// <summary>
    /// A control displaying available images and allow user to select an image
    /// </summary>
    public class ImageGalleryControl : ContentView
    {
        // Items Source            
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create<ImageGalleryControl, IEnumerable>(w => w.ItemsSource, null, defaultBindingMode: BindingMode.OneWay,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {
                (bindable as ImageGalleryControl).CreateAndBindItems();
            });

        /// <summary>
        /// Gets / Sets the ItemsSource to be bound to the Grid items
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        // Selected Image Item            
        public static readonly BindableProperty SelectedImageItemProperty = BindableProperty.Create<ImageGalleryControl, ImageSelectionItem>(w => w.SelectedImageItem, default(ImageSelectionItem), defaultBindingMode: BindingMode.OneWay,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {
            });

        /// <summary>
        /// The selected image item
        /// </summary>
        public ImageSelectionItem SelectedImageItem
        {
            get { return (ImageSelectionItem)GetValue(SelectedImageItemProperty); }
            set { SetValue(SelectedImageItemProperty, value); }
        }

        public ImageGalleryControl()
        {
            // ItemsContainer has to exist before ItemsSource changes, because the property-changed
            // callback clears its children.
            CreateContent();
        }

        private void CreateContent()
        {
            ItemsContainer = new WrapLayout { Spacing = 20 };

            Content = ItemsContainer;
        }

        public WrapLayout ItemsContainer { get; private set; }

        private void CreateAndBindItems()
        {
            // Clearing first makes every ItemsSource change a full rebuild; a null source leaves
            // the gallery empty.
            ItemsContainer.Children.Clear();

            if (ItemsSource == null)
                return;

            foreach (var item in ItemsSource)
            {
                var view = GetViewFormItemTemplate();

                if (view == null)
                    return;

                // The item becomes the view's binding context, so the ImageSource and IsSelected
                // paths resolve against it and the selection handler can read it back from the
                // sender.
                view.BindingContext = item;
                ItemsContainer.Children.Add(view);
            }
        }

        private View GetViewFormItemTemplate()
        {
            var view = new ImageSelectionControl();
            view.SetBinding(ImageSelectionControl.ImageProperty, new Binding { Path = "ImageSource" });
            view.SetBinding(ImageSelectionControl.IsSelecetdProperty, new Binding { Path = "IsSelected", Mode = BindingMode.TwoWay });

            view.ImageSelectionChanged += OnImageItemSelectionChanged;

            return view;
        }

        private void OnImageItemSelectionChanged(object sender, bool e)
        {
            // If selected then deselect previous selected item
            var items = ItemsSource as IEnumerable<ImageSelectionItem>;

            if (items == null)
                return;
            
            // Deselect all
            foreach (var item in items)
            {
                item.IsSelected = false;
            }

            var imageSelectionControl = sender as ImageSelectionControl;

            // Retain selection on selected one
            imageSelectionControl.IsSelecetd = e;

            // Example: a control switched on gives e true, so SelectedImageItem becomes its item;
            // switched off, e is false and SelectedImageItem becomes null while every item stays
            // cleared.
            SelectedImageItem = e ? imageSelectionControl.BindingContext as ImageSelectionItem : null;
        }
    }
}
