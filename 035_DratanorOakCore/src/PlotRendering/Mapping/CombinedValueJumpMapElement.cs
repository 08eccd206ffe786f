/*
 * Represents several value-jump auxiliaries drawn as one merged line. Create picks one thickness,
 * color and z-order from the auxiliaries by majority, and the private constructor stores these
 * with the geometry. Render passes the stored leg segments and endpoints to ValueJumpModule, and
 * WithSegments returns a copy with new legs so a line breaker can cut the line. Collision treats
 * the whole element as its bounds rectangle. Instances never change after construction; every
 * change yields a new object.
 */
using Dratanor.Elements.Primitives;
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.VectorPath;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Grunt.Chromatics;
using Dratanor.Library;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed class CombinedValueJumpMapElement : IBreakableLineMapElement, ICollidablePlotElement, IRenderableMapElement
{
    private ImmutableArray<Rectangle>? _primitives;

    /// <summary>
    /// Builds the element from the auxiliaries being combined, so callers do not supply style
    /// values themselves.
    /// </summary>
    public static CombinedValueJumpMapElement Create(
        ImmutableArray<ValueJumpArrangeData> auxiliaryDatas,
        Rectangle bounds,
        Point start,
        Point end,
        double plateau,
        Orientation auxiliaryOrientation,
        Orientation legOrientation,
        FunctionalList<LineSegment> valueJumpLegs)
    {
        // Groups the auxiliaries by thickness and keeps the key of the largest group. For example,
        // thicknesses 1, 1 and 2 give 1. DefaultIfEmpty makes the result 0 when no group comes
        // back.
        var lineThickness = auxiliaryDatas
                .GroupBy(x => x.Auxiliary.LineThickness)
                .MaxByFast(x => x.Count())
                .Select(x => x.Key)
                .DefaultIfEmpty()
                .First();

        // Color and z-order use the same majority rule but have no DefaultIfEmpty fallback, so
        // they need at least one auxiliary.
        var color = auxiliaryDatas
                .GroupBy(x => x.Auxiliary.LineColor)
                .MaxByFast(x => x.Count())
                .Select(x => x.Key)
                .First();

        var zOrder = auxiliaryDatas
                .GroupBy(x => x.Auxiliary.ZOrder)
                .MaxByFast(x => x.Count())
                .Select(x => x.Key)
                .First();

        return new CombinedValueJumpMapElement(
            auxiliaryDatas,
            bounds,
            start,
            end,
            plateau,
            auxiliaryOrientation,
            legOrientation,
            valueJumpLegs,
            lineThickness,
            color,
            zOrder);
    }

    private CombinedValueJumpMapElement(
        ImmutableArray<ValueJumpArrangeData> auxiliaries,
        Rectangle bounds,
        Point start,
        Point end,
        double plateau,
        Orientation auxiliaryOrientation,
        Orientation legOrientation,
        FunctionalList<LineSegment> valueJumpLegs,
        double lineThickness,
        Color color,
        int zOrder)
    {
        AuxiliaryOrientation = auxiliaryOrientation;
        // The legOrientation argument is what Orientation exposes, while AuxiliaryOrientation is
        // the value handed to rendering.
        Orientation = legOrientation;
        Bounds = Validation.ValidateArgument(bounds);
        // The start argument becomes LeftPoint and end becomes RightPoint as given; nothing here
        // reorders them by coordinate.
        LeftPoint = Validation.ValidateArgument(start, nameof(start));
        RightPoint = Validation.ValidateArgument(end, nameof(end));
        Auxiliaries = auxiliaries;
        Plateau = plateau;
        Segments = valueJumpLegs;
        LineThickness = lineThickness;
        Color = color;
        ZOrder = zOrder;
        _primitives = null;
    }

    public ImmutableArray<ValueJumpArrangeData> Auxiliaries { get; }

    public Orientation AuxiliaryOrientation { get; }

    public Rectangle BoundingBox => Bounds;

    /// <summary>
    /// Collision sees only Bounds, not the individual leg segments.
    /// </summary>
    public IEnumerable<Rectangle> Primitives => [Bounds];

    public Rectangle Bounds { get; }

    public Color Color { get; }

    public Point LeftPoint { get; }

    public double LineThickness { get; }

    public Orientation Orientation { get; }

    public double Plateau { get; }

    public Point RightPoint { get; }

    public FunctionalList<LineSegment> Segments { get; }

    public int ZOrder { get; }

    /// <summary>
    /// Finds, for each auxiliary's syntax path, the nearest auxiliary annotation and takes its key.
    /// Paths without one are dropped, so the result can be shorter than Auxiliaries.
    /// </summary>
    public ImmutableArray<ModifierAuxiliaryKey> GetCombinedKeys() =>
        Auxiliaries.Select(x => x.Auxiliary.Path.GetClosestAnnotationOfType<IAuxiliarySyntaxAnnotation>())
           .ExceptNulls()
           .Select(x => x.AuxiliaryKey)
           .ToImmutableArray();

    public FunctionalList<LineSegment> GetSegments() => Segments;

    /// <summary>
    /// Identity comparison: two distinct instances with equal values still count as different
    /// elements.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other) => other == this;

    /// <summary>
    /// The offset shifts the drawing, and clipBounds is not used here.
    /// </summary>
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds) =>
        ValueJumpModule.RenderValueJumpLine(
            Segments,
            LeftPoint,
            RightPoint,
            offset,
            Plateau,
            LineThickness,
            Color,
            ZOrder,
            AuxiliaryOrientation);

    /// <summary>
    /// Keeps every style and geometry value except the legs, so a broken line draws the same way as
    /// the original.
    /// </summary>
    public IBreakableLineMapElement WithSegments(FunctionalList<LineSegment> segments)
    {
        return new CombinedValueJumpMapElement(
            Auxiliaries,
            Bounds,
            LeftPoint,
            RightPoint,
            Plateau,
            AuxiliaryOrientation,
            Orientation,
            segments,
            LineThickness,
            Color,
            ZOrder);
    }
}
