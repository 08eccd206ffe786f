using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// The hit geometry of a radar web line (a ring, a spoke, the zero line, a value line or the clipping outline): its
/// figures, which are local to the element's bounds, as one invisible stroke of the line's thickness, carrying the gizmo
/// element as its data.
/// </summary>
public static class RadarWebLineEmitter
{
    public static IRenderArtifact BuildArtifact(Vector offset, RadarWebGizmoMapElement line)
    {
        var bounds = line.Bounds;
        var geometry = RadarGeometryHelper.BuildOpenFigures(
            line.Figures.Select(x => x.IsClosed && !x.Points.IsEmpty ? x.Points.Add(x.Points[0]) : x.Points).ToImmutableArray(),
            new Rectangle(bounds.Size));

        return PathArtifact.Create(bounds.Point + offset, line.ZOrder, new SolidColorBrush(Colors.Transparent),
            Pen.Create(Colors.Transparent, line.Thickness), geometry, line);
    }
}
