/*
 * Draws a vertical value line across a categorical plot space at the value axis position of the
 * auxiliary's value. Each end of the line is pulled back off axis line elements. An optional arrow
 * and label are placed beyond the top or bottom end and pushed away from colliding elements. The
 * line element is then added to the arrange map. Measure reports how much room that label needs
 * above or below the line, while the MeasureSpacing member reports none.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Grunt.Chromatics;
using static Dratanor.Foundation.ObjectExtensions;

namespace Dratanor.Oak.Core.PlotRendering
{
    public sealed class ValueLineVerticalComponent : IAuxiliaryComponentVertical<ValueLineAuxiliary>
    {
        /// <summary>
        /// The class holds no instance state, so one shared instance serves every caller.
        /// </summary>
        public static readonly ValueLineVerticalComponent Instance = new ValueLineVerticalComponent();

        public static SpacingData Measure(ValueLineAuxiliary auxiliary)
        {
            if (auxiliary.Label is { } label)
            {
                // The label height plus the 6-unit arrow and the 3-unit gap that Arrange uses. For
                // example, a label 12 high needs 21.
                double height = label.Size.Height + 6 + 3;

                // Far and default placements put the label above the line in Arrange, so the
                // height goes in the second argument. Near placement puts it below, so the height
                // goes in the fourth.
                if (label.LabelPlacement is AuxiliaryLabelPlacementDefault or ValueLineLabelPlacementFar)
                    return new SpacingData(0, height, 0, 0);

                if (label.LabelPlacement is ValueLineLabelPlacementNear)
                    return new SpacingData(0, 0, 0, height);
            }

            // Reached with no label, or with a placement other than the three handled above.
            return SpacingData.Empty;
        }

        private static Position GetLabelPosition(ChartLabel? label)
        {
            if (label is { LabelPlacement: AuxiliaryLabelPlacementDefault or ValueLineLabelPlacementFar })
                return Position.Left;
            if (label is { LabelPlacement: ValueLineLabelPlacementNear })
                return Position.Right;
            // A null label and any unlisted placement also fall back to Right.
            return Position.Right;
        }

        /// <summary>
        /// Only axis lines shorten the ends of the value line.
        /// </summary>
        private static bool LineFilter(ICollidablePlotElement element) =>
            element is IAxisLineMapElement;

        /// <summary>
        /// The label and arrow dodge every element except origo lines, line and area plots,
        /// gridlines, axis breaks and axis elements.
        /// </summary>
        private static bool OffsetFilter(ICollidablePlotElement element)
        {
            return element
                is not OrigoLineMapElement
                and not LinePlotMapElement
                and not AreaPlotMapElement
                and not GridlineMapElement
                and not AxisBreakMapElement
                and not IAxisMapElement;
        }

        public IPlotArrangeMap Arrange(ValueLineAuxiliary auxiliary,
            PlotArrangePackage plotPackage,
            PlotVectorArrangePackage vectorPackage,
            IPlotArrangeMap arrangeMap)
        {
            // Non-categorical spaces get no value line, and the map comes back unchanged.
            if (vectorPackage.Space is not ICategoricalPlotSpace space)
                return arrangeMap;

            int zOrder = auxiliary.ZOrder;
            Color lineColor = auxiliary.LineColor;
            double thickness = auxiliary.LineThickness;
            Line lineStyle = auxiliary.LineDashStyle;

            IValueAxis category = space.ValueAxis;

            // Both bounds are inclusive, so a value equal to MinValue or MaxValue is still drawn.
            if (auxiliary.Value > category.MaxValue || auxiliary.Value < category.MinValue)
                return arrangeMap;

            // The category and window has already been sized, now it is just a matter of
            // drawing the cross-category rule
            double top = space.Bounds.Top;
            double bottom = space.Bounds.Bottom;

            // Pixel x of the line, found by adding the value's unclipped axis position to the
            // origin's x.
            double offset = space.Origo.X + category.CalculateUnclippedPosition(auxiliary.Value);

            Point top_p = new Point(offset, top);
            Point bottom_p = new Point(offset, bottom);

            // A zero-width rectangle covering the top half of the line. With top 0 and bottom 200,
            // it spans y 0 to 100. Offsetting it downward moves the top end clear of axis lines.
            var topCollision = Rectangle.From([top_p, new(offset, (top + bottom) / 2)])
                .Pipe(x => new RectangleMapElement(x));

            Vector topOffset = CollisionModule.OffsetToAvoidCollisions(arrangeMap, Vector.Down, LineFilter, [topCollision]);

            var bottomCollision = Rectangle.From([bottom_p, new(offset, (top + bottom) / 2)])
                .Pipe(x => new RectangleMapElement(x));

            // The bottom half is handled the same way, offset upward.
            Vector bottomOffset = CollisionModule.OffsetToAvoidCollisions(arrangeMap, Vector.Up, LineFilter, [bottomCollision]);

            top_p += topOffset;
            bottom_p += bottomOffset;

            // With placement None, no label or arrow is added, but the line is still drawn.
            if (auxiliary.Label is { LabelPlacement: not LabelPlacementNone } label)
            {
                // Create arrow when measuring so that it can be factored into the collision
                int arrowSize = 6;
                Point arrowPoint;
                Point labelPoint;
                LabelPosition labelPosition;
                Vector arrowDir;

                // The arrow tip sits 2 above the top end and the label sits 9 above the tip. With
                // top_p.Y at 10, the tip is at 8 and the label point at -1. Near placement mirrors
                // this below the bottom end.
                if (auxiliary.Label.LabelPlacement is ValueLineLabelPlacementFar or AuxiliaryLabelPlacementDefault)
                {
                    arrowDir = Vector.Down;
                    arrowPoint = top_p - new Vector(0, 2);
                    labelPoint = new Point(offset, arrowPoint.Y - arrowSize - 3);
                    labelPosition = LabelPosition.Above;
                }
                else
                {
                    arrowDir = Vector.Up;
                    arrowPoint = bottom_p + new Vector(0, 2);
                    labelPoint = new Point(offset, arrowPoint.Y + arrowSize + 3);
                    labelPosition = LabelPosition.Below;
                }

                LabelMapElement? labelMapElement = LabelMapElementModule.CreateLabelPoint(label, labelPoint, labelPosition, (Thickness)0d, double.PositiveInfinity, double.PositiveInfinity, true, 0.0);

                // If no label element is produced, the arrow is skipped too.
                if (labelMapElement is { } mapLabel)
                {
                    var shape = ValueLineArrowMapElement.Create(arrowPoint, arrowDir, arrowSize, zOrder, lineColor);

                    // The arrow box is inflated by Size(0, 2) so the collision check keeps a small
                    // vertical margin around the arrow.
                    var rects = new Rectangle[] { mapLabel.Bounds, shape.BoundingBox.Inflate(new Size(0, 2)) };

                    Vector offsetToAvoidCollision = CollisionModule.OffsetToAvoidCollisions(
                        arrangeMap,
                        -arrowDir,
                        OffsetFilter,
                        rects);

                    // Label and arrow move by the same vector, away from the line, so they stay
                    // aligned.
                    mapLabel = mapLabel.Offset(offsetToAvoidCollision);
                    shape = shape.Offset(offsetToAvoidCollision);

                    arrangeMap = arrangeMap
                        .Add(mapLabel)
                        .Add(shape);

                }
            }

            // Computed whether or not a label was placed. A None or missing label yields Right.
            Position labelPosition2 = GetLabelPosition(auxiliary.Label);
            var path = auxiliary.Path;
            double value = auxiliary.Value;
            // Built from the collision-adjusted end points, together with the unadjusted x offset
            // and the origin's x.
            var map = ValueLineMapElement
                .Create(top_p, bottom_p, value, offset, space.Origo.X,
                        zOrder, lineColor, lineStyle, thickness,
                        path, category, labelPosition2);
            arrangeMap = arrangeMap.Add(map);

            return arrangeMap;
        }

        public SpacingData MeasureSpacing(ValueLineAuxiliary auxiliary, PlotVectorVertical vector, IValueAxis axis)
        {
            // Always empty; the label room is reported by the static Measure instead.
            return SpacingData.Empty;
        }
    }
}
