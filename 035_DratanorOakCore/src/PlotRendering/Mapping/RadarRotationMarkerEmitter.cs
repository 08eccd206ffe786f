using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Rendering;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// The hit geometry of a rotated radar's start: an invisible line from the centre to the web's edge at the start
/// angle, carrying the rotation as its data.
/// </summary>
public static class RadarRotationMarkerEmitter
{
    /// <summary>
    /// The marker's thickness, wide enough to be picked.
    /// </summary>
    private const double c_thickness = 6;

    public static IRenderArtifact BuildArtifact(Vector offset, Point center, RadarRotationTarget rotation)
    {
        // The first spoke, along which the rotation starts.
        var end = center + RadarWebGeometryModule.GetSpokeDirection(0, Math.Max(1, rotation.CategoryCount), rotation.StartAngleDegrees) * rotation.Radius;

        return new LineArtifact(center, end, 0, Line.Solid, c_thickness, Colors.Transparent, LineCap.Flat, LineCap.Flat, rotation);
    }
}
