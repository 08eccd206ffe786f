/*
 * Describes one marker that takes part in collision and rendering; all its values are fixed at
 * construction. Its collision rectangle comes from MarkerRenderingResource.GetMarkerBounds using
 * Width, Height and Location, and Bounds and the single primitive reuse that rectangle. Rendering
 * hands the marker's settings to MarkerRenderingResource.RenderMarker, moving Location by the
 * offset.
 */
using Dratanor.Elements;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Collision-enabled, rendering-enabled marker placed at the projected-intersection
/// tail of a radar value line by arrange. Bounds centre the marker on the tail,
/// matching <see cref="RadarWebGizmoMapElement"/>'s rotation-translate convention, so
/// MVP does not need per-element affine support.
/// </summary>
[RequireExtensionSupport(typeof(IBroadPhaseCollisionDetector), Justification = "RadarValueLineMarkerMapElement must support broad-phase collision detection.")]
[RequireExtensionSupport(typeof(IPreciseCollisionDetector), Justification = "RadarValueLineMarkerMapElement must support precise collision detection.")]
[RequireExtensionSupport(typeof(IArrangeBoundsComputer), Justification = "RadarValueLineMarkerMapElement must expose AuthoritativeBounds for arrange-time collision.")]
public sealed class RadarValueLineMarkerMapElement : IRenderableMapElement
{
    public RadarValueLineMarkerMapElement(Point location, MarkerKind markerKind, Color fill,
                                          uint width, uint height, int zOrder)
    {
        Location = location;
        MarkerKind = markerKind;
        Fill = fill;
        Width = width;
        Height = height;
        ZOrder = zOrder;
    }

    public Color Fill { get; }

    public uint Height { get; }

    public Point Location { get; }

    public MarkerKind MarkerKind { get; }

    public uint Width { get; }

    public int ZOrder { get; }

    /// <summary>
    /// Recomputed from Width, Height and Location on every read, so Bounds and Primitives always
    /// report the same rectangle.
    /// </summary>
    public Rectangle BoundingBox => MarkerRenderingResource.GetMarkerBounds(Width, Height, Location);

    public Rectangle Bounds => BoundingBox;

    public IEnumerable<Rectangle> Primitives
    {
        get { yield return BoundingBox; }
    }

    /// <summary>
    /// Identity is by reference, so two markers built with identical values still count as
    /// different elements.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        // A None marker draws nothing but still reports bounds and a primitive for collision.
        if (MarkerKind == MarkerKind.None) 
            yield break;
        
        // Only Location is moved by offset; Width and Height go through unchanged, and clipBounds
        // is not used.
        foreach (IRenderArtifact artifact in MarkerRenderingResource.RenderMarker(MarkerKind, ZOrder, Fill,
                                                                                 Width, Height, Location + offset))
            yield return artifact;
    }
}
