namespace Dratanor.Library.Geometry;

/// <summary>
/// A displacement in page space. Angles are in degrees and turn from the x axis towards the y
/// axis, which points down, so <see cref="Up"/> is (0, -1).
/// </summary>
public readonly record struct Vector(double X, double Y)
{
    public static readonly Vector Zero = new(0, 0);
    public static readonly Vector Up = new(0, -1);
    public static readonly Vector Down = new(0, 1);
    public static readonly Vector Left = new(-1, 0);
    public static readonly Vector Right = new(1, 0);

    public double Length() => Math.Sqrt(LengthSquared());

    public double LengthSquared() => X * X + Y * Y;

    /// <summary>A zero vector gives NaN components.</summary>
    public Vector Normalized() => this / Length();

    public double Dot(Vector other) => Dot(this, other);

    public Vector Rotate(double degrees)
    {
        var radians = degrees * Math.PI / 180;
        var cos = Math.Cos(radians);
        var sin = Math.Sin(radians);
        return new Vector(X * cos - Y * sin, X * sin + Y * cos);
    }

    /// <summary>
    /// The vector turned a quarter clockwise on the page (y grows downwards): right becomes down.
    /// </summary>
    public Vector ClockwiseOrthogonal() => new(-Y, X);

    /// <summary>
    /// The vector turned a quarter counter-clockwise on the page: right becomes up.
    /// </summary>
    public Vector CounterClockwiseOrthogonal() => new(Y, -X);

    /// <summary>
    /// True when the vector runs along one axis.
    /// </summary>
    public bool IsOrthogonal() => X == 0 || Y == 0;

    /// <summary>
    /// The vector from one point to the other.
    /// </summary>
    public static Vector Between(Point from, Point to) => to - from;

    public static Vector VectorBetween(Point from, Point to) => Between(from, to);

    public static double Dot(Vector a, Vector b) => a.X * b.X + a.Y * b.Y;

    /// <summary>The z component of the cross product: positive when b turns from a towards the y axis.</summary>
    public static double Cross(Vector a, Vector b) => a.X * b.Y - a.Y * b.X;

    /// <summary>Linear interpolation: t = 0 gives from, t = 1 gives to.</summary>
    public static Vector Lerp(double t, Vector from, Vector to) => from + (to - from) * t;

    /// <summary>The unit vector at the given angle.</summary>
    public static Vector DirectionFromEuler(double degrees)
    {
        var radians = degrees * Math.PI / 180;
        return new Vector(Math.Cos(radians), Math.Sin(radians));
    }

    /// <summary>
    /// The signed angle, in (-180, 180], by which <paramref name="to"/> must turn to reach
    /// <paramref name="from"/>, so that to.Rotate(result) points along from.
    /// </summary>
    public static double DegreesBetween(Vector from, Vector to)
        => Math.Atan2(Cross(to, from), Dot(to, from)) * 180 / Math.PI;

    public static Vector operator +(Vector a, Vector b) => new(a.X + b.X, a.Y + b.Y);

    public static Vector operator -(Vector a, Vector b) => new(a.X - b.X, a.Y - b.Y);

    public static Vector operator -(Vector a) => new(-a.X, -a.Y);

    public static Vector operator *(Vector a, double factor) => new(a.X * factor, a.Y * factor);

    public static Vector operator *(double factor, Vector a) => a * factor;

    public static Vector operator /(Vector a, double divisor) => new(a.X / divisor, a.Y / divisor);

    /// <summary>The point the vector leads to from the origin.</summary>
    public static explicit operator Point(Vector vector) => new(vector.X, vector.Y);

    /// <summary>Component-wise product, e.g. scaling a direction by a size's half-extents.</summary>
    public static Vector operator *(Vector a, Vector b) => new(a.X * b.X, a.Y * b.Y);

    /// <summary>Component-wise quotient, e.g. an offset measured in label sizes.</summary>
    public static Vector operator /(Vector a, Vector b) => new(a.X / b.X, a.Y / b.Y);
}
