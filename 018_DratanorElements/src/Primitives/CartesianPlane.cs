using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Primitives;

/// <summary>
///     Represents a cartesian plane representing the coordinate system bounds and axis directions.
///     The X-axis extends from left to right, representing width.
///     The Y-axis extends from top to bottom, with positive values pointing down.
/// </summary>
public class CartesianPlane
{
    /// <summary>
    /// Represents a default plane communicating zeroes.
    /// </summary>
    public static CartesianPlane Zero { get; } = new(xMin: 0, xMax: 0, yMin: 0, yMax: 0);

    /// <summary>
    ///     Initializes a new instance of the <see cref="CartesianPlane" /> class with default axis directions.
    /// </summary>
    /// <param name="xMin">The minimum X coordinate (left edge).</param>
    /// <param name="xMax">The maximum X coordinate (right edge).</param>
    /// <param name="yMin">The minimum Y coordinate (top edge).</param>
    /// <param name="yMax">The maximum Y coordinate (bottom edge).</param>
    public CartesianPlane(
        double xMin,
        double xMax,
        double yMin,
        double yMax)
        : this(xMin, xMax, yMin, yMax, AxisDirection.MinToMax, AxisDirection.MinToMax)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="CartesianPlane" /> class with specified axis directions.
    /// </summary>
    /// <param name="xMin">The minimum X coordinate (left edge).</param>
    /// <param name="xMax">The maximum X coordinate (right edge).</param>
    /// <param name="yMin">The minimum Y coordinate (top edge).</param>
    /// <param name="yMax">The maximum Y coordinate (bottom edge).</param>
    /// <param name="xAxisDirection">The direction of the X axis.</param>
    /// <param name="yAxisDirection">The direction of the Y axis.</param>
    public CartesianPlane(
        double xMin,
        double xMax,
        double yMin,
        double yMax,
        AxisDirection xAxisDirection,
        AxisDirection yAxisDirection)
    {
        // Bounds are stored as given, with no ordering check. XAbsoluteDistance is XMax - XMin and
        // YAbsoluteDistance is YMax - YMin, so each is non-negative only while its min is at most
        // its max.
        XMin = xMin;
        XMax = xMax;
        YMin = yMin;
        YMax = yMax;
        // Zero comes from the four-argument constructor, so its bounds are all 0, both distances
        // are 0, and X and Y are both MinToMax.
        XAxisDirection = xAxisDirection;
        YAxisDirection = yAxisDirection;
    }

    /// <summary>
    ///     Gets the absolute distance between XMax and XMin.
    /// </summary>
    public double XAbsoluteDistance => XMax - XMin;

    /// <summary>
    ///     Gets the direction of the X axis.
    /// </summary>
    public AxisDirection XAxisDirection { get; }

    /// <summary>
    ///     Gets the maximum X coordinate (right edge).
    /// </summary>
    public double XMax { get; }

    /// <summary>
    ///     Gets the minimum X coordinate (left edge).
    /// </summary>
    public double XMin { get; }

    /// <summary>
    ///     Gets the absolute distance between YMax and YMin.
    /// </summary>
    public double YAbsoluteDistance => YMax - YMin;

    /// <summary>
    ///     Gets the direction of the Y axis.
    /// </summary>
    public AxisDirection YAxisDirection { get; }

    /// <summary>
    ///     Gets the maximum Y coordinate (bottom edge).
    /// </summary>
    public double YMax { get; }

    /// <summary>
    ///     Gets the minimum Y coordinate (top edge).
    /// </summary>
    public double YMin { get; }

    /// <summary>
    ///     Calculates the distance between two <see cref="Point" /> instances.
    /// </summary>
    public static double Distance(Point a, Point b)
    {
        // Euclidean distance, with Math.Pow(..., 2) squaring each difference. Example: (0, 0) to
        // (3, 4) gives sqrt(9 + 16) = 5. It is static and does not use the plane's bounds or
        // directions.
        return Math.Sqrt(Math.Pow(a.X - b.X, 2) + Math.Pow(a.Y - b.Y, 2));
    }

    /// <summary>
    ///     Represents the direction of an axis in the cartesian plane.
    /// </summary>
    public enum AxisDirection
    {
        /// <summary>
        ///     The axis increases from min to max.
        ///     X-axis: left to right; Y-axis: top to bottom.
        /// </summary>
        MinToMax,

        /// <summary>
        ///     The axis decreases from max to min.
        ///     X-axis: right to left; Y-axis: bottom to top.
        /// </summary>
        MaxToMin
    }
}
