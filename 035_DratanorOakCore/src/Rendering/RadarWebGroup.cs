/*
 * Seven radar web groups, declared from PolygonFill through ClippingLine.
 */
namespace Dratanor.Oak.Core.Rendering;

public enum RadarWebGroup
{
    PolygonFill,
    Rings,
    Spokes,
    Boundary,
    Origo,
    ValueLine,
    ClippingLine,
}
