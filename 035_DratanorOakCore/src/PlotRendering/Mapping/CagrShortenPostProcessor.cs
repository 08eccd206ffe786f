/*
 * Shortens cagr lines whose ends crowd other elements. Process builds two square colliders for
 * each cagr line, one at each end. It then folds over all of them, and each step may replace one
 * line in the map. For each collider, the largest overlap with other lines' end colliders, axis
 * elements and value-jump roots sets how far that end is pulled inward along the line. Colliders
 * are built once from the map as it was on entry, so adjustments made during the fold do not move
 * them.
 */
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Modules;
using System.Collections.Immutable;
using Vector = Dratanor.Library.Geometry.Vector;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public class CagrShortenPostProcessor : IArrangeMapProcessor
{
    private IPlotArrangeMap AdjustCagrLineForCollisions
    (
        CagrEndColliderMapElement current,
        IEnumerable<CagrEndColliderMapElement> colliders,
        IPlotArrangeMap arrangeMap
    )
    {
        // Colliders with this same auxiliary belong to the current line and are skipped, so a
        // line's two ends never push each other.
        var nodePath = current.Auxiliary;

        // Only the largest overlap vector counts; with no candidates, DefaultIfEmpty yields
        // Vector.Zero, which the check below treats as no collision.
        var collidingWith = colliders
            .Where(x => x.Auxiliary != nodePath)
            .Concat(arrangeMap.Where(ShouldCollideWith))
            .Select(x => x.BoundingBox)
            .Select(x => current.BoundingBox.PartwiseOverlap(x))
            .DefaultIfEmpty(Vector.Zero)
            .MaxByFast(x => x.LengthSquared())
            .First();

        if (collidingWith.LengthSquared().IsCloseTo(0))
        {
            return arrangeMap;
        }

        // The line is taken from the current map rather than the original, so when both ends of a
        // line collide, the second adjustment builds on the first.
        var original = arrangeMap
            .OfType<CagrLineMapElement>()
            .Where(x => x.Auxiliary == current.Auxiliary)
            .FirstOrDefault();

        if (original == null)
        {
            return arrangeMap;
        }

        var unit = (original.LineEnd - original.LineStart).Normalized();
        var factor = GeometryModule.CalculateDirectionFactor(collidingWith, unit);
        // The pull is capped: a computed factor of 5 moves the start 3 along unit toward the end,
        // or moves the end 3 back toward the start.
        if (factor > 3)
        {
            factor = 3;
        }

        var newCagr =
            current.IsStart ? original.WithLineStart(original.LineStart + unit * factor) :
            original.WithLineEnd(original.LineEnd + unit * -(factor));

        return arrangeMap.Replace(original, newCagr);
    }

    private IEnumerable<CagrEndColliderMapElement> CreateArrowheadColliders(CagrLineMapElement cagr)
    {
        var arrowData = ArrowModule.CalculateArrowLineData
        (
            cagr.LineStart,
            cagr.LineEnd,
            cagr.Thickness,
            CapStyle.None,
            CapStyle.ArrowAtTip
        );

        // Without arrow data the line gets no colliders and is never shortened.
        if (arrowData == null)
        {
            yield break;
        }

        // The side length is the largest width or height of either arrowhead box; with no heads it
        // falls back to thickness, so thickness 2 gives 2 by 2 squares at both ends.
        var size = (
            (double?[])[
                arrowData.StartHead?.BoundingBox.Size.Width,
                arrowData.StartHead?.BoundingBox.Size.Height,
                arrowData.EndHead?.BoundingBox.Size.Width,
                arrowData.EndHead?.BoundingBox.Size.Height
            ])
            .ExceptNulls()
            .DefaultIfEmpty(cagr.Thickness)
            .Max();

        var startCollider = Rectangle
            .CenteredOn(cagr.LineStart, new Size(size, size));
        yield return new CagrEndColliderMapElement(startCollider, cagr.Auxiliary, true);

        var endCollider = Rectangle
            .CenteredOn(cagr.LineEnd, new Size(size, size));
        yield return new CagrEndColliderMapElement(endCollider, cagr.Auxiliary, false);
    }

    private bool ShouldCollideWith(ICollidablePlotElement element)
    {
        // Apart from other lines' ends, only axis elements and roots of value-jump auxiliaries
        // push a line end.
        return element switch
        {
            IAxisMapElement => true,
            AuxiliaryRootMapElement { Auxiliary: IValueJumpAuxiliary } => true,
            _ => false,
        };
    }

    public IPlotArrangeMap Process(IPlotArrangeMap arrangeMap)
    {
        // Memoize caches the colliders because the sequence is read by the fold and read again
        // inside each AdjustCagrLineForCollisions call.
        var colliders = arrangeMap
            .OfType<CagrLineMapElement>()
            .SelectMany(CreateArrowheadColliders)
            .Memoize();

        arrangeMap = colliders.Aggregate
        (
            arrangeMap,
            (map, collider) => map = AdjustCagrLineForCollisions(collider, colliders, map)
        );

        return arrangeMap;
    }
}
