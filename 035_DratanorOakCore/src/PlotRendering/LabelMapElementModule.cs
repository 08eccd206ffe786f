/*
 * Works out where chart labels go and wraps each measured label element in a LabelMapElement.
 * There are two placement models: anchoring inside a parent rectangle (left, center or right by
 * top, middle or bottom, with margins that shrink when space is tight), and placing beside a point
 * (above, below, left, right or centered on it). Each Create method measures the label's element,
 * passes the desired size to one of the CalculateBounds overloads, and returns an empty Maybe when
 * the bounds are empty. A parent-anchored label gets empty bounds when it overflows and its
 * strategy is not Overflow. Point-placed labels can also carry a LabelAnchoring so they can be
 * nudged later.
 */
namespace Dratanor.Oak.Core.PlotRendering
{
    using Dratanor.Elements;
    using Dratanor.Elements.Primitives;
    using Dratanor.Foundation;
    using Dratanor.Library;
    using Dratanor.Library.Extensions;
    using Dratanor.Library.Geometry;
    using Dratanor.Oak.Core.Elements;
    using Dratanor.Oak.Core.Plotting;
    using Dratanor.Oak.Core.PlotRendering.Mapping;
    using System;

    public static class LabelMapElementModule
    {
        /// <summary>
        /// Margin of 5 on every side, used by the CreateLabelPoint overload that takes no margin.
        /// </summary>
        private static readonly Thickness s_defaultMargin = new Thickness(5);

        public static Rectangle CalculateBounds(Size labelSize, Rectangle parentBounds, HorizontalAnchorPoint hAnchor, VerticalAnchorPoint vAnchor, Thickness margin, OverflowStrategy overflowStrategy)
        {
            double x;

            switch (hAnchor)
            {
                case HorizontalAnchorPoint.Left:
                    // The margin shrinks when the label nearly fills the parent; see
                    // CalculateMargin.
                    var leftMargin = CalculateMargin(margin.Left, labelSize.Width, parentBounds.Width);
                    x = parentBounds.Left + leftMargin;
                    break;
                case HorizontalAnchorPoint.Center:
                    // Center ignores the margin. A label wider than the parent gets a negative
                    // offset and hangs over both sides equally. For example, parent left 0, width
                    // 100 and label 60 give x = 20.
                    x = parentBounds.Left + (parentBounds.Width - labelSize.Width) / 2;
                    break;
                case HorizontalAnchorPoint.Right:
                    var rightMargin = CalculateMargin(margin.Right, labelSize.Width, parentBounds.Width);
                    // The label's right edge sits rightMargin inside the parent's right edge. For
                    // example, parent right 100, width 100, label 60 and margin 5: the margin
                    // stays 5 because half the spare space is 20, so x = 35.
                    x = parentBounds.Right - rightMargin - labelSize.Width;
                    break;
                default:
                    throw new InvalidOperationException("HorizontalAnchorPoint must be set");
            }

            double y;

            switch (vAnchor)
            {
                case VerticalAnchorPoint.Top:
                    var topMargin = CalculateMargin(margin.Top, labelSize.Height, parentBounds.Height);
                    y = parentBounds.Top + topMargin;
                    break;
                case VerticalAnchorPoint.Middle:
                    // Middle, like Center, ignores the margin and splits the spare height evenly
                    // above and below.
                    y = parentBounds.Top + (parentBounds.Height - labelSize.Height) / 2;
                    break;
                case VerticalAnchorPoint.Bottom:
                    var bottomMargin = CalculateMargin(margin.Bottom, labelSize.Height, parentBounds.Height);
                    y = parentBounds.Bottom - bottomMargin - labelSize.Height;
                    break;
                default:
                    throw new InvalidOperationException("VerticalAnchorPoint must be set");
            }

            var labelBounds = new Rectangle(x, y, labelSize.Width, labelSize.Height);

            // The containment test uses the parent inflated by 1 horizontally and not at all
            // vertically, so a label landing right on a left or right edge still fits.
            var overflows = !parentBounds.Inflate(new Size(1, 0)).Contains(labelBounds);
            // With the Overflow strategy the label keeps its bounds even when it spills out.
            // Otherwise an overflowing label yields Rectangle.Empty, which the Create methods turn
            // into no label.
            return overflowStrategy == OverflowStrategy.Overflow || !overflows ? labelBounds : Rectangle.Empty;
        }

        /// <summary>
        /// Puts the side of the label that faces the point margin away from it and centers the
        /// label on the other axis; Center ignores the margin. For example, point (50,50), label
        /// 20x10, Above and margin 4 give x = 40 and y = 36.
        /// </summary>
        public static Rectangle CalculateBounds(Size labelSize, Point point, LabelPosition position, double margin)
        {
            double x;
            double y;

            switch (position)
            {
                case LabelPosition.Above:
                    x = point.X - (labelSize.Width / 2);
                    y = point.Y - labelSize.Height - margin;
                    break;

                case LabelPosition.Below:
                    x = point.X - (labelSize.Width / 2);
                    y = point.Y + margin;
                    break;

                case LabelPosition.Left:
                    x = point.X - labelSize.Width - margin;
                    y = point.Y - (labelSize.Height / 2);
                    break;

                case LabelPosition.Right:
                    x = point.X + margin;
                    y = point.Y - (labelSize.Height / 2);
                    break;

                case LabelPosition.Center:
                    x = point.X - (labelSize.Width / 2);
                    y = point.Y - (labelSize.Height / 2);
                    break;

                default:
                    throw new InvalidOperationException("LabelPosition must be set");
            }

            return new Rectangle(x, y, labelSize.Width, labelSize.Height);
        }

        /// <summary>
        /// Caps the margin at half the space left beside the label, and never below zero, so a
        /// label that barely fits moves toward the middle instead of past the edge. For example,
        /// space 100, label 80 and margin 15 give 10; a label of 120 gives 0.
        /// </summary>
        public static double CalculateMargin(double margin, double labelSize, double availableSpace)
        {
            var remainingSpace = (availableSpace - labelSize) / 2;
            var result = MathUtility.Clamp(remainingSpace, 0, margin);
            return result;
        }

        /// <summary>
        /// Measures the element against the parent's size rather than infinite space, so its
        /// desired size is worked out under that constraint before anchoring.
        /// </summary>
        public static Maybe<LabelMapElement> CreateLabelPointParentMeasured(ChartLabel label, Rectangle parentBounds, HorizontalAnchorPoint hAnchor, VerticalAnchorPoint vAnchor, Thickness margin)
        {
            var element = label.Element;

            var bounds = CalculateBounds(
                element.Measure(new Size(parentBounds.Width, parentBounds.Height)).DesiredSize,
                parentBounds,
                hAnchor,
                vAnchor,
                margin,
                GetOverflowStrategy(label.LabelPlacement));

            return bounds.IsEmpty
                ? Maybe<LabelMapElement>.Empty
                : new LabelMapElement(element, bounds, label.LineThickness, null);
        }

        /// <summary>
        /// pushOut moves the label further from the point than margin alone. availableWidth and
        /// availableHeight only bound the measurement.
        /// </summary>
        public static Maybe<LabelMapElement> CreateLabelPoint(ChartLabel label, Point point, LabelPosition position,
            double margin, double availableWidth = double.PositiveInfinity, double availableHeight = double.PositiveInfinity, double pushOut = 0, bool nudgeable = true)
        {
            var element = label.Element;

            // The bounds use margin plus pushOut, while targetPoint below uses margin alone, so
            // pushOut is the gap between where the label sits and where it is anchored.
            var bounds = CalculateBounds(
                element.Measure(new Size(availableWidth, availableHeight)).DesiredSize,
                point,
                position,
                margin + pushOut);

            var targetPoint = position switch
            {
                LabelPosition.Below => point + new Vector(0, margin),
                LabelPosition.Above => point + new Vector(0, -margin),
                LabelPosition.Left => point + new Vector(-margin, 0),
                LabelPosition.Right => point + new Vector(margin, 0),
                _ => point,
            };

            // The anchor is the offset, inside the label's own bounds, of the edge midpoint that
            // faces the target. For example, Above gives the bottom center (Width/2, Height), and
            // Center gives the middle.
            var anchor = position switch
            {
                LabelPosition.Below => new Vector(bounds.Width / 2, 0),
                LabelPosition.Above => new Vector(bounds.Width / 2, bounds.Height),
                LabelPosition.Center => new Vector(bounds.Width / 2, bounds.Height / 2),
                LabelPosition.Left => new Vector(bounds.Width, bounds.Height / 2),
                LabelPosition.Right => new Vector(0, bounds.Height / 2),
                _ => new Vector(0, 0),
            };

            // When nudgeable is false, no anchoring is attached, as with the parent-anchored
            // overloads.
            var anchoring = nudgeable ? new LabelAnchoring(targetPoint, pushOut, anchor) : null;

            return bounds.IsEmpty
                ? Maybe<LabelMapElement>.Empty
                : new LabelMapElement(element, bounds, label.LineThickness, anchoring);
        }

        /// <summary>
        /// Same as the next overload with the default margin of 5.
        /// </summary>
        public static Maybe<LabelMapElement> CreateLabelPoint(ChartLabel label, Rectangle parentBounds, HorizontalAnchorPoint hAnchor, VerticalAnchorPoint vAnchor) =>
            CreateLabelPoint(label, parentBounds, hAnchor, vAnchor, s_defaultMargin);

        /// <summary>
        /// Measures against infinite size, so the label keeps its natural size and the overflow
        /// check alone decides whether it is shown.
        /// </summary>
        public static Maybe<LabelMapElement> CreateLabelPoint(ChartLabel label, Rectangle parentBounds, HorizontalAnchorPoint hAnchor, VerticalAnchorPoint vAnchor, Thickness margin)
        {
            var element = label.Element;

            var bounds = CalculateBounds(
                element.Measure(Size.Infinite).DesiredSize,
                parentBounds,
                hAnchor,
                vAnchor,
                margin,
                GetOverflowStrategy(label.LabelPlacement));

            return bounds.IsEmpty
                ? Maybe<LabelMapElement>.Empty
                : new LabelMapElement(element, bounds, label.LineThickness, null);
        }

        /// <summary>
        /// Any alignment other than Left or Right maps to Center.
        /// </summary>
        public static HorizontalAnchorPoint GetAnchorPoint(HorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case HorizontalAlignment.Left:
                    return HorizontalAnchorPoint.Left;
                case HorizontalAlignment.Right:
                    return HorizontalAnchorPoint.Right;
                default:
                    return HorizontalAnchorPoint.Center;
            }
        }

        /// <summary>
        /// Any alignment other than Top or Bottom maps to Middle.
        /// </summary>
        public static VerticalAnchorPoint GetAnchorPoint(VerticalAlignment alignment)
        {
            switch (alignment)
            {
                case VerticalAlignment.Top:
                    return VerticalAnchorPoint.Top;
                case VerticalAlignment.Bottom:
                    return VerticalAnchorPoint.Bottom;
                default:
                    return VerticalAnchorPoint.Middle;
            }
        }

        /// <summary>
        /// Only inside placements carry their own strategy. The listed outside, axis-title and
        /// milestone placements always allow overflow. Any other placement, null included, hides an
        /// overflowing label.
        /// </summary>
        public static OverflowStrategy GetOverflowStrategy(ILabelPlacement labelPlacement)
        {
            switch (labelPlacement)
            {
                case LabelPlacementInside labelPlacementInside:
                    return labelPlacementInside.OverflowStrategy;
                case LabelPlacementOutside _:
                case AxisTitleLabelPlacementOutside _:
                case AxisTitleLabelPlacementFar _:
                case Dratanor.Oak.Core.Plotting.LabelPlacement.AxisTitleLabelPlacementNear _:
                case GanttMilestoneLabelPlacement _:
                    return OverflowStrategy.Overflow;
                default:
                    return OverflowStrategy.Hidden;
            }
        }
    }
}
