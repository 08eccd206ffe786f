namespace Dratanor.Library.Geometry;

/// <summary>
/// An axis-aligned rectangle: <see cref="Top"/> is <see cref="Y"/> and <see cref="Bottom"/> is
/// Y + Height. <see cref="Empty"/> (and default) is no rectangle at all, unlike a rectangle of zero
/// size; it lies at the origin with no size.
/// </summary>
public readonly struct Rectangle : IEquatable<Rectangle>
{
    private readonly bool _isSet;

    public static readonly Rectangle Empty = default;

    public Rectangle(double x, double y, double width, double height)
    {
        X = x;
        Y = y;
        Width = width;
        Height = height;
        _isSet = true;
    }

    public Rectangle(Point point, Size size) : this(point.X, point.Y, size.Width, size.Height) { }

    public Rectangle(Size size) : this(0, 0, size.Width, size.Height) { }

    /// <summary>The rectangle spanned by two corners, in any order.</summary>
    public Rectangle(Point a, Point b)
        : this(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Abs(b.X - a.X), Math.Abs(b.Y - a.Y)) { }

    public double X { get; }
    public double Y { get; }
    public double Width { get; }
    public double Height { get; }

    public bool IsEmpty => !_isSet;

    public double Left => X;
    public double Top => Y;
    public double Right => X + Width;
    public double Bottom => Y + Height;

    public Point Point => new(X, Y);
    public Size Size => new(Width, Height);
    public Point Center => new(CenterX, CenterY);
    public double CenterX => X + Width / 2;
    public double CenterY => Y + Height / 2;

    /// <summary>True when the width or the height is exactly zero (the SVG renderer draws nothing then).</summary>
    public bool SizeIsZero() => Width == 0 || Height == 0;

    public static Rectangle From(Point a, Point b) => new(a, b);

    /// <summary>The bounding box of the points; no points give <see cref="Empty"/>.</summary>
    public static Rectangle From(ReadOnlySpan<Point> points)
    {
        if (points.IsEmpty) return Empty;
        double left = double.PositiveInfinity, top = double.PositiveInfinity;
        double right = double.NegativeInfinity, bottom = double.NegativeInfinity;
        foreach (var p in points)
        {
            left = Math.Min(left, p.X);
            top = Math.Min(top, p.Y);
            right = Math.Max(right, p.X);
            bottom = Math.Max(bottom, p.Y);
        }
        return new Rectangle(left, top, right - left, bottom - top);
    }

    public static Rectangle From(IEnumerable<Point> points) => From(points.ToArray().AsSpan());

    public static Rectangle CenteredOn(Point center, Size size)
        => new(center.X - size.Width / 2, center.Y - size.Height / 2, size.Width, size.Height);

    public static Rectangle CenteredOn(Point center, double width, double height)
        => CenteredOn(center, new Size(width, height));

    /// <summary>Whether the point lies within the rectangle, its edges included.</summary>
    public bool Contains(Point point) => point.X >= Left && point.X <= Right && point.Y >= Top && point.Y <= Bottom;

    /// <summary>Whether the point lies within the rectangle widened by the tolerance on every side.</summary>
    public bool Contains(Point point, double tolerance) =>
        point.X >= Left - tolerance && point.X <= Right + tolerance && point.Y >= Top - tolerance && point.Y <= Bottom + tolerance;

    /// <summary>Whether the other rectangle lies wholly within this one, edges included.</summary>
    public bool Contains(Rectangle other) => other.Left >= Left && other.Right <= Right && other.Top >= Top && other.Bottom <= Bottom;

    public static bool IsNaN(Rectangle r)
        => double.IsNaN(r.X) || double.IsNaN(r.Y) || double.IsNaN(r.Width) || double.IsNaN(r.Height);

    public static bool IsInfinity(Rectangle r)
        => double.IsInfinity(r.X) || double.IsInfinity(r.Y) || double.IsInfinity(r.Width) || double.IsInfinity(r.Height);

    public bool Equals(Rectangle other)
        => _isSet == other._isSet && X.Equals(other.X) && Y.Equals(other.Y) && Width.Equals(other.Width) && Height.Equals(other.Height);

    public override bool Equals(object obj) => obj is Rectangle other && Equals(other);

    public override int GetHashCode() => HashCode.Combine(_isSet, X, Y, Width, Height);

    /// <summary>
    /// The same rectangle moved by the point's coordinates.
    /// </summary>
    public static Rectangle operator +(Rectangle rectangle, Point offset)
        => new(rectangle.X + offset.X, rectangle.Y + offset.Y, rectangle.Width, rectangle.Height);

    public static bool operator ==(Rectangle a, Rectangle b) => a.Equals(b);

    public static bool operator !=(Rectangle a, Rectangle b) => !a.Equals(b);

    public override string ToString() => IsEmpty ? "Empty" : $"{X},{Y},{Width},{Height}";
}
