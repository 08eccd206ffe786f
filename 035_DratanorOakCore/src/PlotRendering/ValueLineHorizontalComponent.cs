/*
 * Draws a horizontal reference line at a fixed value across a categorical plot, with an optional
 * label and arrow at one end, and reports the side space that label needs. Arrange skips values
 * outside the axis range and shortens each half of the line so it stops at axis lines. It then
 * places the label and arrow beyond the chosen end and moves them together, away from the line,
 * until they clear other elements. Measure and Arrange use the same 6 + 3 margin, so the reserved
 * width fits the placed label.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Grunt.Chromatics;
using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.PlotRendering
{
    public sealed class ValueLineHorizontalComponent : IAuxiliaryComponentHorizontal<ValueLineAuxiliary>
    {
        public static readonly ValueLineHorizontalComponent Instance
            = new ValueLineHorizontalComponent();

        /// <summary>
        /// Side space for the label: its width plus 9. Far and default placement reserve it in the
        /// third slot of SpacingData, and near placement in the first. No label, or any other
        /// placement, reserves nothing. Example: a 40-wide far label reserves 40 + 6 + 3 = 49.
        /// </summary>
        public static SpacingData Measure(ValueLineAuxiliary auxiliary)
        {
            var label = auxiliary.Label;
            if (label is null)
            {
                return SpacingData.Empty;
            }

            double space = label.Size.Width + 6 + 3;
            if (label.LabelPlacement is AuxiliaryLabelPlacementDefault or ValueLineLabelPlacementFar)
            {
                return new SpacingData(0, 0, space, 0);
            }
            if (label.LabelPlacement is ValueLineLabelPlacementNear)
            {
                return new SpacingData(space, 0, 0, 0);
            }

            return SpacingData.Empty;
        }

        /// <summary>
        /// Side of the line the label sits on, matching the branch Arrange takes: right for far and
        /// default placement, left for near placement, for any other placement and for no label.
        /// </summary>
        private static Position GetLabelPosition(ChartLabel? label)
        {
            if (label is not null)
            {
                return label.LabelPlacement switch
                {
                    AuxiliaryLabelPlacementDefault => Position.Right,
                    ValueLineLabelPlacementFar => Position.Right,
                    ValueLineLabelPlacementNear => Position.Left,
                    _ => Position.Left
                };
            }
            return Position.Left;
        }

        /// <summary>
        /// Only axis lines stop the ends of the value line.
        /// </summary>
        private static bool LineFilter(ICollidablePlotElement element)
            => element is IAxisLineMapElement;

        /// <summary>
        /// The label and arrow may overlap axis breaks, the origo line, line and area plots,
        /// gridlines and axes, but are moved away from any other element.
        /// </summary>
        private static bool OffsetFilter(ICollidablePlotElement element)
        {
            switch (element)
            {
                case AxisBreakMapElement:
                case OrigoLineMapElement:
                case LinePlotMapElement:
                case AreaPlotMapElement:
                case GridlineMapElement:
                case IAxisMapElement:
                    return false;
                default:
                    return true;
            }
        }

        public IPlotArrangeMap Arrange(ValueLineAuxiliary auxiliary, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage,
            IPlotArrangeMap arrangeMap)
        {
            var space = vectorPackage.Space as ICategoricalPlotSpace;
            if (space == null)
            {
                return arrangeMap;
            }
            int zOrder = auxiliary.ZOrder;
            Color lineColor = auxiliary.LineColor;
            double lineThickness = auxiliary.LineThickness;
            var dashStyle = auxiliary.LineDashStyle;

            var coords = space.Bounds;
            var valueAxis = space.ValueAxis;
            // A value equal to either axis bound is still drawn.
            if (auxiliary.Value > valueAxis.MaxValue || auxiliary.Value < valueAxis.MinValue)
            {
                return arrangeMap;
            }
            double left = coords.Left;
            double right = coords.Right;
            // The axis position is a distance from origo, so it is subtracted from origo's y to
            // get the line's y.
            double unclippedPosition = space.Origo.Y - valueAxis.CalculateUnclippedPosition(auxiliary.Value);

            var start = new Point(left, unclippedPosition);
            var end = new Point(right, unclippedPosition);

            // Each half of the line, from a bound to the centre, becomes a zero-height rectangle
            // that is moved inward until it clears axis lines. The resulting vector shortens that
            // end of the line.
            var leftRect = Rectangle.From([start, new Point(space.Bounds.Center.X, unclippedPosition)]).Pipe(x => new RectangleMapElement(x));
            var leftVector = CollisionModule.OffsetToAvoidCollisions(arrangeMap, Vector.Right, LineFilter, new[] { leftRect });

            var rightRect = Rectangle.From([end, new Point(space.Bounds.Center.X, unclippedPosition)]).Pipe(x => new RectangleMapElement(x));
            var rightVector = CollisionModule.OffsetToAvoidCollisions(arrangeMap, Vector.Left, LineFilter, new[] { rightRect });
            start = start + leftVector;
            end = end + rightVector;
            if (auxiliary.Label is not null && auxiliary.Label.LabelPlacement is not LabelPlacementNone)
            {
                double labelMargin = 6;
                Point anchor;
                Point anchor2;
                Vector arrowOffsetVector;
                LabelPosition labelPosition;
                // Far and default placement put the arrow 2 units right of the end and the label a
                // further 6 + 3 beyond it. Near placement mirrors this to the left of the start.
                if (auxiliary.Label.LabelPlacement is ValueLineLabelPlacementFar or AuxiliaryLabelPlacementDefault)
                {
                    arrowOffsetVector = Vector.Left;
                    anchor = end + new Vector(2, 0);
                    anchor2 = new Point(anchor.X + labelMargin + 3, unclippedPosition);
                    labelPosition = LabelPosition.Right;
                }
                else
                {
                    arrowOffsetVector = Vector.Right;
                    anchor = start - new Vector(2, 0);
                    anchor2 = new Point(anchor.X - labelMargin - 3, unclippedPosition);
                    labelPosition = LabelPosition.Left;
                }

                // If no label element results, neither the label nor the arrow is added, but the
                // line still is.
                var labelElement = LabelMapElementModule.CreateLabelPoint(auxiliary.Label, anchor2, labelPosition, (Thickness)0);
                if (labelElement is not null)
                {
                    var arrowElement = ValueLineArrowMapElement.Create(anchor, arrowOffsetVector, labelMargin, zOrder, lineColor);
                    // The label and arrow move by the same vector, outward from the line, so they
                    // stay aligned. The arrow's box is widened by 2 units horizontally to keep a
                    // gap.
                    var newOffset = CollisionModule.OffsetToAvoidCollisions(arrangeMap, -arrowOffsetVector, OffsetFilter,
                                    [labelElement.Bounds, arrowElement.BoundingBox.Inflate(new Size(2, 0))]);
                    labelElement = labelElement.Offset(newOffset);
                    arrowElement = arrowElement.Offset(newOffset);
                    arrangeMap = arrangeMap.Add(labelElement).Add(arrowElement);
                }
            }
            var labelPosition2 = GetLabelPosition(auxiliary.Label);
            var path = auxiliary.Path;
            double value = auxiliary.Value;
            double origoY = space.Origo.Y;
            // The line is added after its label and arrow, so the collision checks above do not
            // see it.
            var element = ValueLineMapElement.Create(start, end, value, unclippedPosition, origoY, zOrder, lineColor, dashStyle,
                                                lineThickness, path, valueAxis, labelPosition2);
            arrangeMap = arrangeMap.Add(element);
            return arrangeMap;
        }

        /// <summary>
        /// The vector and axis are not used; the spacing depends only on the label.
        /// </summary>
        public SpacingData CalculateSpacing(ValueLineAuxiliary auxiliary, PlotVectorHorizontal vector, IValueAxis axis)
        {
            return Measure(auxiliary);
        }
    }
}
