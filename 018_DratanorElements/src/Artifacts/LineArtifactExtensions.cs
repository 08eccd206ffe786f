/*
 * Turns square end caps into flat ones by lengthening the line, and returns a new LineArtifact
 * without changing the input.
 */
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Artifacts;

public static class LineArtifactExtensions
{
    public static LineArtifact FlattenEndCaps(this LineArtifact line)
    {
        var a = line.StartPoint;
        var b = line.EndPoint;
        var startCap = line.StartCap;
        var endCap = line.EndCap;
        // Each square end moves outward along the line by half the thickness: (0,0) to (10,0) with
        // thickness 4 becomes (-2,0) to (12,0).
        if (startCap == LineCap.Square)
        {
            var normal = (a - b).Normalized();
            a += normal * (line.Thickness / 2);
            startCap = LineCap.Flat;
        }
        if (endCap == LineCap.Square)
        {
            var normal = (b - a).Normalized();
            b += normal * (line.Thickness / 2);
            endCap = LineCap.Flat;
        }
        return new LineArtifact(a, b, line.ZOrder, line.Line, line.Thickness, line.Color, startCap, endCap, line.Data);
    }
}
