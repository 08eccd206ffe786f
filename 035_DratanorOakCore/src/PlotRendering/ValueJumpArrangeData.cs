/*
 * Holds the geometry needed to arrange a value jump: start and end points, a plateau coordinate
 * and a unit direction along the chart direction. The direction's sign comes from
 * MathUtility.DirSign applied to the end minus the start on the chart's axis.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record ValueJumpArrangeData(IValueJumpAuxiliary Auxiliary, Point Start, Point End, double Plateau, Vector Direction)
{
    public static ValueJumpArrangeData Create(IValueJumpAuxiliary auxiliary, Point start, Point end, double plateau, ChartDirection chartDirection)
    {
        var direction = chartDirection == ChartDirection.Horizontal ? new Vector(MathUtility.DirSign(end.X - start.X), 0.0d)
            : new Vector(0.0d, MathUtility.DirSign(end.Y - start.Y));
        return new ValueJumpArrangeData(auxiliary, start, end, plateau, direction);
    }

    /// <summary>
    /// Horizontal orientation keeps the start and end X and puts the plateau on Y; vertical
    /// orientation swaps the roles.
    /// </summary>
    public (Point Start, Point End) GetPlateauStartAndEnd(Orientation orientation)
    {
        return orientation == Orientation.Horizontal
            ? (new Point(Start.X, Plateau), new Point(End.X, Plateau))
            : (new Point(Plateau, Start.Y), new Point(Plateau, End.Y));
    }
}
