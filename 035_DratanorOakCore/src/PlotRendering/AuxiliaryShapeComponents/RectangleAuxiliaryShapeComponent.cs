using System.Numerics;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.Mapping.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering.AuxiliaryShapeComponents;

public class RectangleAuxiliaryShapeComponent
{
    public static readonly RectangleAuxiliaryShapeComponent Instance = new();

    /// <summary>
    /// Data-point-relative boxes are created with the space bounds, absolute ones without. Any
    /// other position type adds nothing.
    /// </summary>
    public IPlotArrangeMap Arrange(RectanglePlotAuxiliaryShape auxiliaryShape, IPlotArrangeMap arrangeMap,
        IPlotSpace space, ChartDirection chartDirection)
    {
        RectangleAuxiliaryShapeMapElement auxiliaryShapeMapElement;

        // Check if Position is DataPointRelativeInteractionPoint
        if (auxiliaryShape.Position is DataPointRelativeInteractionPoint dataPointRelative)
        {
            // Resolve data point position
            var chartElementPosition = AuxiliaryShapeArrangeModule.ResolveChartElementRelativeInteractionPoint(
                dataPointRelative, arrangeMap, space, chartDirection);

            // A data point that cannot be resolved leaves the map unchanged.
            if (chartElementPosition is null)
            {
                return arrangeMap;
            }

            // Determine offset direction (in pixels/vector space)
            // If OffsetDirection is Auto (0), use auto-calculation
            // Otherwise, convert OffsetDirection enum to Vector2
            var offsetDirection = dataPointRelative.OffsetDirection == CalloutOffsetDirection.Auto
                ? ResolveAutoCalloutOffsetDirection(chartElementPosition.Value, space, chartDirection)
                : AuxiliaryShapeArrangeModule.OffsetDirectionToVector2(dataPointRelative.OffsetDirection);

            // Apply offset to data point position (this is in pixel space)
            var shapePosition = chartElementPosition.Value + offsetDirection;

            // Create rectangle with offset position
            auxiliaryShapeMapElement = RectangleAuxiliaryShapeMapElement.Create(shapePosition, auxiliaryShape, space.Bounds);
        }
        else if (auxiliaryShape.Position is AbsolutePositionInteractionPoint absolutePosition)
        {
            // Direct absolute position
            auxiliaryShapeMapElement = RectangleAuxiliaryShapeMapElement.Create(absolutePosition.Position, auxiliaryShape);
        }
        else
        {
            // Unsupported interaction point type
            return arrangeMap;
        }

        // The box is added first, and its content element is then built from the placed box
        // element.
        arrangeMap = arrangeMap.Add(auxiliaryShapeMapElement);

        var contentMapElement = AuxiliaryShapeContentMapElement.Create(auxiliaryShapeMapElement,
            auxiliaryShape.Content);

        // Add the content map element after the auxiliary shape map element to ensure it is rendered on top
        arrangeMap = arrangeMap.Add(contentMapElement);

        return arrangeMap;
    }

    /// <summary>
    /// Automatically calculates the offset direction for callout boxes.
    /// 
    /// The direction is calculated from the chart element position relative to the chart center:
    /// - For single space charts: callout is above and away from the center horizontally
    /// - For horizontal direction charts: callout is above and toward the center horizontally
    /// - For vertical direction charts: callout is to the right and toward the center vertically
    /// </summary>
    /// <param name="chartElementPosition">The position of the chart element (in pixels)</param>
    /// <param name="space">The plot space to determine the center</param>
    /// <param name="chartDirection">The chart direction (Vertical or Horizontal)</param>
    /// <returns>Vector2 offset direction (in pixels/vector space)</returns>
    private static Vector2 ResolveAutoCalloutOffsetDirection(Vector2 chartElementPosition, IPlotSpace space,
        ChartDirection chartDirection)
    {
        // Each branch returns a unit vector scaled by 100. With signs of ±1 this is about (±70.7,
        // -70.7), a distance of 100 along a 45° diagonal.
        var spaceCenterPoint = space.Bounds.Center.ToVector2();

        // For SingleSpace charts, offset horizontally away from the center
        if (space is SingleSpacePlotSpace)
        {
            // This is negated so the x offset points away from the center, while the horizontal
            // branch points toward it.
            var xDirection = -MathUtility.DirSign(spaceCenterPoint.X - chartElementPosition.X);

            // Note: In SVG coordinates, Y increases downward
            var shapeOffsetDirection = new Vector2(xDirection, -1).Normalized();

            // Apply offset distance
            return shapeOffsetDirection * 100f;
        }

        // The single-space check comes first, so single-space charts ignore chartDirection.
        if (chartDirection == ChartDirection.Horizontal)
        {
            // Horizontal direction: callout offset horizontally (left/right)
            // Calculate horizontal offset: point from data point to chart center horizontally
            var xDirection = MathUtility.DirSign(spaceCenterPoint.X - chartElementPosition.X);

            // Always lift the callout upward
            var yDirection = -1;

            // Note: In SVG coordinates, Y increases downward
            var shapeOffsetDirection = new Vector2(xDirection, yDirection).Normalized();

            // Apply offset distance
            return shapeOffsetDirection * 100f;
        }

        // Vertical direction: callout offset vertically (above/below)
        // Calculate vertical offset: point from data point to chart center vertically
        var verticalDirection = MathUtility.DirSign(spaceCenterPoint.Y - chartElementPosition.Y);

        // Always shift the callout to the right
        var horizontalDirection = 1;

        // Note: In SVG coordinates, Y increases downward
        var offsetDirection = new Vector2(horizontalDirection, verticalDirection).Normalized();

        // Apply offset distance
        return offsetDirection * 100f;
    }
}
