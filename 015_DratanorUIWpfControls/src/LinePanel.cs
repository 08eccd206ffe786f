/*
 * Lays out children one after another along a single axis, horizontal or vertical, with Gap
 * between neighbours. Null and collapsed children are skipped, and no gap comes before the first
 * visible child. Measuring adds up the children's desired lengths and gaps along the axis and
 * takes the largest cross-axis size. Arranging places each child right after the one before. It
 * cuts gaps and child lengths down to the space left, so children past the end get zero length.
 */
using Dratanor.Library.Extensions;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// Arranges all children along one line
    /// </summary>
    public class LinePanel : System.Windows.Controls.Panel
    {
        /// <summary>
        /// Dependency property <see cref="Gap"/>
        /// </summary>
        public static readonly DependencyProperty GapProperty = DependencyProperty.Register("Gap", typeof(double), typeof(LinePanel), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));
        /// <summary>
        /// Dependency property <see cref="Orientation"/>
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(LinePanel), new FrameworkPropertyMetadata(Orientation.Vertical, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Gets or sets the gap between each element
        /// </summary>
        public double Gap
        {
            get => (double)GetValue(LinePanel.GapProperty);
            set => SetValue(LinePanel.GapProperty, value);
        }

        /// <summary>
        /// Gets or sets the orientation
        /// </summary>
        public Orientation Orientation
        {
            get => (Orientation)GetValue(LinePanel.OrientationProperty);
            set => SetValue(LinePanel.OrientationProperty, value);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            UIElementCollection children = this.InternalChildren;
            var isHorizontal = this.Orientation == Orientation.Horizontal;
            // Starts at the origin with the full arrange size; only the main-axis position and
            // length change, so each child gets the full cross-axis size.
            var arrangeRect = new Rect(arrangeSize);
            // Main-axis length of the last placed child, added to the next child's offset together
            // with the gap.
            var childBreadth = 0.0;
            var availableSpace = isHorizontal ? arrangeSize.Width : arrangeSize.Height;
            // Stays false until a visible child has been arranged, so the first child gets no gap.
            bool first = false;
            for (int i = 0, count = children.Count; i < count; ++i)
            {
                var child = children[i];
                if (child != null && child.Visibility != Visibility.Collapsed)
                {
                    // The gap is clipped to what is left; with Gap 10 and 4 left, the gap is 4 and
                    // the next child gets length 0.
                    var gap = Math.Min(availableSpace, first ? this.Gap : 0);
                    var delta = childBreadth + gap;
                    availableSpace -= gap;

                    if (isHorizontal)
                    {
                        arrangeRect.X += delta;
                        // A child gets its desired length but never more than the remaining space.
                        childBreadth = Math.Min(availableSpace, child.DesiredSize.Width);
                        arrangeRect.Width = childBreadth;
                    }
                    else
                    {
                        arrangeRect.Y += delta;
                        childBreadth = Math.Min(availableSpace, child.DesiredSize.Height);
                        arrangeRect.Height = childBreadth;
                    }

                    availableSpace -= childBreadth;

                    child.Arrange(arrangeRect);
                    first = true;
                }
            }

            // With height 100, Gap 5 and children 30 and 40 high, they land at y 0 and 35, 25 is
            // left over, and 75 is returned.
            if (isHorizontal == false)
            {
                return new Size(arrangeSize.Width, Math.Max(0.0, arrangeSize.Height - availableSpace));
            }
            return new Size(Math.Max(0.0, arrangeSize.Width - availableSpace), arrangeSize.Height);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            UIElementCollection children = this.InternalChildren;
            var isHorizontal = this.Orientation == Orientation.Horizontal;
            var first = false;

            var availableSpace = isHorizontal ? constraint.Width : constraint.Height;
            // When the main-axis constraint is NaN, gaps are not clipped to the remaining space.
            var unbounded = availableSpace.IsNaN();

            var childSpace = 0.0;
            var breadth = 0.0;
            var measuredConstraint = constraint;

            for (int i = 0, count = children.Count; i < count; ++i)
            {
                var child = children[i];
                if (child != null && child.Visibility != Visibility.Collapsed)
                {
                    var gap = first ? Gap : 0;

                    if (unbounded == false)
                    {
                        // Keeps the gap within what the constraint has left after the earlier
                        // children and gaps.
                        gap = Math.Min(gap, availableSpace - childSpace);
                    }

                    childSpace += gap;

                    if (isHorizontal)
                    {
                        // Each child is measured against the constraint minus the space already
                        // used; the cross axis keeps the full constraint.
                        measuredConstraint.Width = constraint.Width - childSpace;
                    }
                    else
                    {
                        measuredConstraint.Height = constraint.Height - childSpace;
                    }

                    child.Measure(measuredConstraint);
                    first = true;

                    double breadthSize = isHorizontal ? child.DesiredSize.Width : child.DesiredSize.Height;

                    double heightOrWidth = isHorizontal ? child.DesiredSize.Height : child.DesiredSize.Width;

                    // The main axis adds up the lengths; the cross axis keeps the largest child.
                    childSpace += breadthSize;
                    breadth = Math.Max(breadth, heightOrWidth);
                }
            }

            // Horizontally with Gap 5 and children 30x20 and 40x10, childSpace becomes 30, then
            // 35, then 75, so the result is 75x20.
            if (!isHorizontal)
            {
                return new Size(breadth, childSpace);
            }
            return new Size(childSpace, breadth);
        }
    }
}
