using System.Collections.Immutable;

using Dratanor.Elements;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Map element for a radar web group. Tick connectors for every figure share the
/// parent group's bounding box, mirroring <see cref="TickmarkMapElement"/>'s
/// "group is collision-visible, ticks aren't" convention.
/// </summary>
[RequireExtensionSupport(typeof(IBroadPhaseCollisionDetector), Justification = "RadarWebGizmoMapElement must support broad-phase collision detection.")]
[RequireExtensionSupport(typeof(IPreciseCollisionDetector), Justification = "RadarWebGizmoMapElement must support precise collision detection.")]
[RequireExtensionSupport(typeof(IArrangeBoundsComputer), Justification = "RadarWebGizmoMapElement must expose AuthoritativeBounds.")]
public sealed class RadarWebGizmoMapElement : IRenderableMapElement
{
    private readonly Rectangle _bounds;
    private readonly int _zOrder;

    public RadarWebGizmoMapElement(Rectangle bounds,
                                   int zOrder,
                                   RadarWebGroup group,
                                   ISyntaxNodePath nodePath,
                                   ImmutableArray<RadarWebFigure> figures,
                                   double thickness,
                                   RadarRotationTarget rotation,
                                   RadarValueLineTarget? valueLine = null,
                                   ImmutableArray<Point> fillPolygon = default)
    {
        _bounds = bounds;
        _zOrder = zOrder;
        Group = group;
        NodePath = nodePath;
        Figures = figures;
        Thickness = thickness;
        Rotation = rotation;
        ValueLine = valueLine;
        // A default ImmutableArray throws on most member access, so it is normalised to Empty
        // here; callers can read FillPolygon.Length without an IsDefault check, and Empty means no
        // fill band.
        FillPolygon = fillPolygon.IsDefault ? ImmutableArray<Point>.Empty : fillPolygon;
    }

    /// <summary>
    /// Optional value-line overlay for the radar chart.
    /// </summary>
    public RadarValueLineTarget? ValueLine { get; }

    /// <summary>
    /// Optional filled-area ring polygon for composition-profile (stacked radar)
    /// charts, so the caller's renderer can fill a band instead of stroking
    /// ring outlines. Empty when not present.
    /// </summary>
    public ImmutableArray<Point> FillPolygon { get; }

    public Rectangle BoundingBox => _bounds;

    public Rectangle Bounds => BoundingBox;

    public ImmutableArray<RadarWebFigure> Figures { get; }

    public RadarWebGroup Group { get; }

    public ISyntaxNodePath NodePath { get; }

    public RadarRotationTarget Rotation { get; }

    public double Thickness { get; }

    public int ZOrder => _zOrder;

    public IEnumerable<Rectangle> Primitives
    {
        // The whole group collides as one rectangle, the bounds passed in, not per figure or per
        // tick connector; those bounds must already cover every figure or overlaps will be missed.
        get { yield return _bounds; }
    }

    /// <summary>
    /// Identity is by reference, so two gizmos built from the same group and bounds are still
    /// distinct elements to the collision detector.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        // Drawing is handed to RadarWebRenderer with the whole element; clipBounds is not passed
        // on, so any clipping is the renderer's own.
        foreach (IRenderArtifact artifact in RadarWebRenderer.Render(this, offset))
            yield return artifact;
    }
}
