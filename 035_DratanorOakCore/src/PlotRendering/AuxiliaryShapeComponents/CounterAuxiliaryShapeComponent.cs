/*
 * Adds a counter circle at an absolute center point and, if the shape has a label, a label element
 * tied to that circle. Any other kind of center point adds nothing. The label element is built
 * from the circle element and added after it, so the circle must be created first.
 */
using System.Numerics;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.Mapping.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering.AuxiliaryShapeComponents;

public class CounterAuxiliaryShapeComponent : IAuxiliaryShapeComponent<CounterPlotAuxiliaryShape>
{
    public static readonly CounterAuxiliaryShapeComponent Instance = new();

    private static Vector2? ResolveInteractionPoint(IAuxiliaryShapeInteractionPoint interactionPoint)
    {
        // Counter only supports absolute positions.
        if (interactionPoint is AbsolutePositionInteractionPoint absolute)
        {
            return absolute.Position;
        }

        // Data-point and shape-relative points are not resolved for counters.
        return null;
    }

    public IPlotArrangeMap Arrange(
        CounterPlotAuxiliaryShape auxiliaryShape,
        IPlotArrangeMap arrangeMap)
    {
        var centerPoint = ResolveInteractionPoint(auxiliaryShape.CenterPoint);
        if (centerPoint is null)
        {
            return arrangeMap;
        }

        var circleElement = CounterAuxiliaryShapeMapElement.Create(
            (Vector2)centerPoint,
            auxiliaryShape);

        arrangeMap = arrangeMap.Add(circleElement);

        // Add the label as a separate map element.
        if (auxiliaryShape.Label is not null)
        {
            // The label is anchored to the circle map element rather than to the raw center point.
            var labelElement = AuxiliaryShapeLabelMapElement.Create(circleElement, auxiliaryShape.Label);
            arrangeMap = arrangeMap.Add(labelElement);
        }

        return arrangeMap;
    }
}
