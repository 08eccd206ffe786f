/*
 * Extension methods that compute geometry on Rectangle values: collision and intersection tests,
 * clamping, signed distance, growing, union, offsets, overlap measures, corner lists and matrix
 * transforms. Each method builds and returns a new Rectangle or value rather than changing its
 * argument. Most methods deal with empty rectangles first: the tests count two empties as
 * matching, and the builders hand back the other side or the input unchanged. Some methods call
 * others here: ClampToRectangle ends in WithPosition, ToPoints fills its array through
 * WritePoints, and Offset(Vector) forwards to Offset(x, y).
 */
using Dratanor.Library.Geometry;

namespace Dratanor.Library.Extensions;

public static class RectangleExtensions
{
    /// <summary>
    /// The tolerance sets how far the rectangles must overlap on each axis, and the strict
    /// comparisons mean touching edges do not collide. For example, with self spanning 0..10 and
    /// rect spanning 9..20 on X, a tolerance of 0 gives 9 &lt; 10, a hit, but a tolerance of 2
    /// gives 11 &lt; 10, no hit.
    /// </summary>
    public static bool CollidesWith(this Rectangle self, Rectangle rect, double tolerance = 0)
    {
        // If either rectangle is empty, the result is true only when both are empty.
        if (self.IsEmpty || rect.IsEmpty) return self.IsEmpty && rect.IsEmpty;
        return rect.Left + tolerance < self.Right &&
               rect.Right > self.Left + tolerance &&
               rect.Top + tolerance < self.Bottom &&
               rect.Bottom > self.Top + tolerance;
    }

    /// <summary>
    /// Moves self inside other without resizing it. If self is at least about as wide or tall as
    /// other, it is centred on that axis instead. For example, with other spanning 0..10, a self at
    /// x = -5 and width 4 moves to x = 0, and a self of width 12 moves to x = 5 - 6 = -1.
    /// </summary>
    public static Rectangle ClampToRectangle(this Rectangle self, Rectangle other)
    {
        var newX = self.Point.X;
        var newY = self.Point.Y;

        if (self.Left < other.Left) newX = other.Left;
        else if (self.Right > other.Right) newX = other.Right - self.Width;

        if (self.Top < other.Top) newY = other.Top;
        else if (self.Bottom > other.Bottom) newY = other.Bottom - self.Height;

        // This runs after the edge checks and overrides them, because a rectangle this wide cannot
        // sit inside both edges at once.
        if (self.Width.IsGreaterThanOrCloseTo(other.Width))
            newX = other.Center.X - self.Width / 2;
        if (self.Height.IsGreaterThanOrCloseTo(other.Height))
            newY = other.Center.Y - self.Height / 2;

        return self.WithPosition(newX, newY);
    }

    /// <summary>
    /// Returns a signed distance: the length to the nearest point when outside, 0 on an edge, and
    /// minus the depth to the nearest edge when inside. Corner regions use the straight-line length
    /// and side regions use the gap along one axis. For rect (0,0,10,10), the point (13,14) gives
    /// sqrt(9+16) = 5, and the inside point (2,5) gives -2.
    /// </summary>
    public static double DistanceTo(this Rectangle self, Point point)
    {
        // Takes the smallest of the four gaps to the edges and negates it, so points deeper inside
        // give more negative values.
        double CalculateInternalDistance(double x, double y, double x_min, double x_max, double y_min, double y_max)
        {
            var dist_x_edge1 = x - x_min;
            var dist_x_edge2 = x_max - x;
            var dist_y_edge1 = y - y_min;
            var dist_y_edge2 = y_max - y;
            var dist_to_nearest_x = Math.Min(dist_x_edge1, dist_x_edge2);
            var dist_to_nearest_y = Math.Min(dist_y_edge1, dist_y_edge2);
            var distance = -Math.Min(dist_to_nearest_x, dist_to_nearest_y);
            return distance;
        }

        // The components are squared, so a negative difference such as right - x still gives a
        // positive length.
        double VectorLength(double x, double y) => Math.Sqrt(x * x + y * y);

        var x = point.X;
        var y = point.Y;
        var left = self.Left;
        var top = self.Top;
        var right = self.Right;
        var bottom = self.Bottom;

        // The left column; y <= bottom counts points level with the edge as the side case, not the
        // corner case.
        if (x < left)
        {
            if (y < top)
                return VectorLength(left - x, top - y);
            if (y <= bottom)
                return left - x;
            return VectorLength(left - x, bottom - y);
        }

        // The middle column, edges included; a point on the boundary takes the inside branch and
        // gives 0 there.
        if (x <= right)
        {
            if (y < top)
                return top - y;
            if (y <= bottom)
                return CalculateInternalDistance(x, y, left, right, top, bottom);
            return y - bottom;
        }

        if (y < top)
            return VectorLength(right - x, top - y);
        if (y <= bottom)
            return x - right;
        return VectorLength(right - x, bottom - y);
    }

    /// <summary>
    /// Moves every side outward by thickness. A value close to 0 returns self unchanged, and an
    /// empty rectangle becomes a square of side 2*thickness centred on the origin. For example,
    /// (1,1,4,4) with thickness 2 gives (-1,-1,8,8).
    /// </summary>
    public static Rectangle Inflate(this Rectangle self, double thickness)
    {
        if (thickness.IsCloseTo(0)) return self;
        if (self.IsEmpty) return new Rectangle(-thickness, -thickness, thickness * 2, thickness * 2);
        return new Rectangle(self.X - thickness, self.Y - thickness, self.Width + thickness * 2, self.Height + thickness * 2);
    }

    /// <summary>
    /// The same as the thickness version, but Width grows the sides on X and Height grows the sides
    /// on Y.
    /// </summary>
    public static Rectangle Inflate(this Rectangle self, Size size)
    {
        if (size.IsCloseTo(Size.Empty)) return self;
        if (self.IsEmpty) return new Rectangle(-size.Width, -size.Height, size.Width * 2, size.Height * 2);
        return new Rectangle(self.X - size.Width, self.Y - size.Height, self.Width + size.Width * 2, self.Height + size.Height * 2);
    }

    /// <summary>
    /// Grows the rectangle to hold the other one as well: the bounds of both. An empty side gives the other.
    /// </summary>
    public static Rectangle Inflate(this Rectangle self, Rectangle rect)
    {
        if (self.IsEmpty) return rect;
        if (rect.IsEmpty) return self;
        return Rectangle.From(new Point(Math.Min(self.Left, rect.Left), Math.Min(self.Top, rect.Top)),
            new Point(Math.Max(self.Right, rect.Right), Math.Max(self.Bottom, rect.Bottom)));
    }

    /// <summary>
    /// A disjoint pair gives a zero-size rectangle at the larger Left and Top, not Rectangle.Empty.
    /// For example, (0,0,5,5) and (8,0,5,5) give x1 = 8 and x2 = 5, so w = 0 and the result is
    /// (8,0,0,5).
    /// </summary>
    public static Rectangle Intersect(this Rectangle self, Rectangle rect)
    {
        if (self.IsEmpty || rect.IsEmpty) return Rectangle.Empty;

        var x1 = Math.Max(self.Left, rect.Left);
        var y1 = Math.Max(self.Top, rect.Top);
        var x2 = Math.Min(self.Right, rect.Right);
        var y2 = Math.Min(self.Bottom, rect.Bottom);

        var w = Math.Max(x2 - x1, 0);
        var h = Math.Max(y2 - y1, 0);

        var x = x1;
        var y = y1;

        return new Rectangle(x, y, w, h);
    }

    /// <summary>
    /// Uses inclusive comparisons, so rectangles that only touch count as intersecting, unlike in
    /// CollidesWith.
    /// </summary>
    public static bool IntersectsWith(this Rectangle self, Rectangle rect)
    {
        if (self.IsEmpty || rect.IsEmpty) return self.IsEmpty && rect.IsEmpty;
        return rect.Left <= self.Right &&
               rect.Right >= self.Left &&
               rect.Top <= self.Bottom &&
               rect.Bottom >= self.Top;
    }

    /// <summary>
    /// All four components must be close; an empty rectangle matches only another empty one.
    /// </summary>
    public static bool IsCloseTo(this Rectangle self, Rectangle other)
    {
        if (self.IsEmpty || other.IsEmpty) return self.IsEmpty && other.IsEmpty;
        return self.Height.IsCloseTo(other.Height) &&
               self.Width.IsCloseTo(other.Width) &&
               self.X.IsCloseTo(other.X) &&
               self.Y.IsCloseTo(other.Y);
    }

    public static bool IsCloseTo(this Rectangle self, Rectangle other, double epsilon)
    {
        if (self.IsEmpty || other.IsEmpty) return self.IsEmpty && other.IsEmpty;
        return self.Height.IsCloseTo(other.Height, epsilon) &&
               self.Width.IsCloseTo(other.Width, epsilon) &&
               self.X.IsCloseTo(other.X, epsilon) &&
               self.Y.IsCloseTo(other.Y, epsilon);
    }

    /// <summary>
    /// Each of height, width, X and Y is checked on its own against the same threshold.
    /// </summary>
    public static bool IsWithinUnitsFrom(this Rectangle self, Rectangle other, double unitTreshold)
    {
        if (self.IsEmpty || other.IsEmpty) return self.IsEmpty && other.IsEmpty;
        return self.Height.IsWithinUnitsFrom(other.Height, unitTreshold) &&
               self.Width.IsWithinUnitsFrom(other.Width, unitTreshold) &&
               self.X.IsWithinUnitsFrom(other.X, unitTreshold) &&
               self.Y.IsWithinUnitsFrom(other.Y, unitTreshold);
    }

    /// <summary>
    /// An empty rectangle, or an offset close to zero on both axes, returns self unchanged.
    /// </summary>
    public static Rectangle Offset(this Rectangle self, double x, double y)
    {
        if (self.IsEmpty) return self;
        if (x.IsCloseTo(0) && y.IsCloseTo(0)) return self;
        return new Rectangle(self.X + x, self.Y + y, self.Width, self.Height);
    }

    public static Rectangle Offset(this Rectangle self, Vector offset) => self.Offset(offset.X, offset.Y);

    /// <summary>
    /// Returns the area of the shared region, and 0 when the pair is disjoint or only touching. For
    /// example, (0,0,4,4) and (2,1,4,4) overlap by 2 on X and 3 on Y, giving 6.
    /// </summary>
    public static double Overlap(this Rectangle a, Rectangle b)
    {
        var overlapX = Math.Max(0, Math.Min(a.Right, b.Right) - Math.Max(a.Left, b.Left));
        var overlapY = Math.Max(0, Math.Min(a.Bottom, b.Bottom) - Math.Max(a.Top, b.Top));

        if (overlapX <= 0 || overlapY <= 0)
            return 0;

        // Calculate the area of the overlapping region
        var overlapArea = overlapX * overlapY;

        return overlapArea;
    }

    /// <summary>
    /// The same per-axis overlap as Overlap, returned as a vector. If either axis is 0, both parts
    /// come back as zero, so an edge contact never reports a lone nonzero part.
    /// </summary>
    public static Vector PartwiseOverlap(this Rectangle a, Rectangle b)
    {
        var overlapX = Math.Max(0, Math.Min(a.Right, b.Right) - Math.Max(a.Left, b.Left));
        var overlapY = Math.Max(0, Math.Min(a.Bottom, b.Bottom) - Math.Max(a.Top, b.Top));

        if (overlapX <= 0 || overlapY <= 0)
            return Vector.Zero;

        return new Vector(overlapX, overlapY);
    }


    /// <summary>
    /// The rectangle grown to take in the points; no points leave it as it is.
    /// </summary>
    public static Rectangle SurroundPoints(this Rectangle self, ReadOnlySpan<Point> points) =>
        points.IsEmpty ? self : self.SurroundingRectangle(Rectangle.From(points));

    /// <summary>
    /// The bounding box of both rectangles, where an empty side yields the other. Math.Max(0, ...)
    /// keeps the width and height from going negative.
    /// </summary>
    public static Rectangle SurroundingRectangle(this Rectangle self, Rectangle rect)
    {
        if (self.IsEmpty) return rect;
        if (rect.IsEmpty) return self;

        var xMin = Math.Min(self.Left, rect.Left);
        var yMin = Math.Min(self.Top, rect.Top);
        var yMax = Math.Max(self.Bottom, rect.Bottom);
        var xMax = Math.Max(self.Right, rect.Right);

        var width = Math.Max(0, xMax - xMin);
        var height = Math.Max(0, yMax - yMin);

        return new Rectangle(xMin, yMin, width, height);
    }

    /// <summary>Rectangles start in the top-left Cartesian corner and are ordered counter-clockwise.</summary>
    public static IEnumerable<Point> ToPoints(this Rectangle self)
    {
        // An empty rectangle yields no points. Otherwise the corners come in WritePoints order:
        // left-bottom, left-top, right-top, right-bottom.
        if (self.IsEmpty) return Enumerable.Empty<Point>();
        var points = new Point[4];
        self.WritePoints(points);
        return points;
    }

    /// <summary>
    /// Like the other With methods, this returns an empty rectangle unchanged, so setting one
    /// component never turns an empty rectangle into a real one.
    /// </summary>
    public static Rectangle WithHeight(this Rectangle self, double height)
        => self.IsEmpty ? self : new Rectangle(self.X, self.Y, self.Width, height);

    public static Rectangle WithPosition(this Rectangle self, double x, double y)
        => self.IsEmpty ? self : new Rectangle(x, y, self.Width, self.Height);

    public static Rectangle WithSize(this Rectangle self, Size size)
        => self.IsEmpty ? self : new Rectangle(self.X, self.Y, size.Width, size.Height);

    public static Rectangle WithWidth(this Rectangle self, double width)
        => self.IsEmpty ? self : new Rectangle(self.X, self.Y, width, self.Height);

    public static Rectangle WithX(this Rectangle self, double x)
        => self.IsEmpty ? self : new Rectangle(x, self.Y, self.Width, self.Height);

    public static Rectangle WithY(this Rectangle self, double y)
        => self.IsEmpty ? self : new Rectangle(self.X, y, self.Width, self.Height);

    public static void WritePoints(this Rectangle self, Span<Point> points)
    {
        // Only the first four elements are written; any further elements are left as they are.
        if (points.Length < 4)
            throw new ArgumentOutOfRangeException(nameof(points), "The span must have at least 4 elements.");

        points[0] = new Point(self.Left, self.Bottom);
        points[1] = new Point(self.Left, self.Top);
        points[2] = new Point(self.Right, self.Top);
        points[3] = new Point(self.Right, self.Bottom);
    }

    /// <summary>
    /// The upright rectangle around the four corners after the transform, such as the area a
    /// rotated shape covers.
    /// </summary>
    public static Rectangle Transform(this Rectangle self, System.Windows.Media.Matrix matrix)
    {
        // Transforms all four corners through the WPF Matrix and takes their min and max. For
        // example, a 90° rotation of (0,0,2,1) sends the corners to (0,0), (0,2), (-1,2) and
        // (-1,0), which gives (-1,0,1,2).
        var corners = new[]
        {
            matrix.Transform(new System.Windows.Point(self.Left, self.Top)),
            matrix.Transform(new System.Windows.Point(self.Right, self.Top)),
            matrix.Transform(new System.Windows.Point(self.Right, self.Bottom)),
            matrix.Transform(new System.Windows.Point(self.Left, self.Bottom)),
        };
        var left = corners.Min(x => x.X);
        var top = corners.Min(x => x.Y);
        return new Rectangle(left, top, corners.Max(x => x.X) - left, corners.Max(x => x.Y) - top);
    }
}
