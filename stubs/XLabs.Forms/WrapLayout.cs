// Small replacement for the XLabs.Forms package (not served), written for this project: the
// WrapLayout members the app uses, a layout that puts its children in rows that wrap.
using System;
using Xamarin.Forms;

namespace XLabs.Forms.Controls
{
    /// <summary>
    /// Lays its children left to right and starts a new row when the next child does not fit the
    /// width; Spacing is the gap between children and between rows.
    /// </summary>
    public class WrapLayout : Layout<View>
    {
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(
            nameof(Spacing), typeof(double), typeof(WrapLayout), 6.0,
            propertyChanged: (bindable, oldvalue, newvalue) => ((WrapLayout)bindable).InvalidateLayout());

        public double Spacing
        {
            get { return (double)GetValue(SpacingProperty); }
            set { SetValue(SpacingProperty, value); }
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var size = Arrange(0, 0, widthConstraint, heightConstraint, false);
            return new SizeRequest(size, size);
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            Arrange(x, y, width, height, true);
        }

        /// <summary>
        /// Walks the visible children in rows and returns the size they take; places them too when
        /// layout is true.
        /// </summary>
        private Size Arrange(double x, double y, double width, double height, bool layout)
        {
            double left = 0, top = 0, rowHeight = 0, usedWidth = 0;

            foreach (var child in Children)
            {
                if (!child.IsVisible)
                    continue;

                var request = child.Measure(width, height, MeasureFlags.IncludeMargins).Request;

                if (left > 0 && left + request.Width > width)
                {
                    left = 0;
                    top += rowHeight + Spacing;
                    rowHeight = 0;
                }

                if (layout)
                    LayoutChildIntoBoundingRegion(child, new Rectangle(x + left, y + top, request.Width, request.Height));

                usedWidth = Math.Max(usedWidth, left + request.Width);
                rowHeight = Math.Max(rowHeight, request.Height);
                left += request.Width + Spacing;
            }

            return new Size(usedWidth, top + rowHeight);
        }
    }
}
