namespace Dratanor.Oak.UI.Gizmos
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// The shapes the gizmos draw, centred on the origin so they can be moved onto their place.
    /// </summary>
    public static class GizmoGeometries
    {
        static GizmoGeometries()
        {
            // A closed double-headed arrow 16 units tall and 10 wide.
            var rangeDragHandle = new PathGeometry();
            rangeDragHandle.Figures.Add(
                new PathFigure(
                    start: new Point(0, -8),
                    segments: new PathSegment[]
                    {
                        new LineSegment(new Point(5, -3), true),
                        new LineSegment(new Point(2, -3), true),
                        new LineSegment(new Point(2, 3), true),
                        new LineSegment(new Point(5, 3), true),
                        new LineSegment(new Point(0, 8), true),
                        new LineSegment(new Point(-5, 3), true),
                        new LineSegment(new Point(-2, 3), true),
                        new LineSegment(new Point(-2, -3), true),
                        new LineSegment(new Point(-5, -3), true)
                    },
                    closed: true));
            rangeDragHandle.Freeze();
            RangeDragHandle = rangeDragHandle;
        }

        public static Geometry RangeDragHandle { get; }
    }
}
