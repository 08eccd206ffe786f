/*
 * Offsets a copied shape's anchor so the duplicate does not sit exactly on top of the source.
 */
using System.Numerics;
using Dratanor.Oak.Core.PlotRendering;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses.AuxiliaryShapes;

public static class AuxiliaryShapePositionCloner {
    /// <summary>
    /// Absolute points move by (10, 10), so (50, 20) becomes (60, 30); any other interaction point
    /// is returned as the same object.
    /// </summary>
    public static IAuxiliaryShapeInteractionPoint DuplicatePosition(IAuxiliaryShapeInteractionPoint position) =>
        position is AbsolutePositionInteractionPoint absolutePosition
            ? new AbsolutePositionInteractionPoint(absolutePosition.Position + new Vector2(10, 10))
            : position;
}
