namespace Dratanor.Elements.Primitives;

/// <summary>
///     Represents a row or column dimension within a <see cref="Grid" />.
/// </summary>
public sealed class GridDimensionDefinition
{
    /// <summary>
    ///     The default maximum size (unbounded).
    /// </summary>
    public const double DefaultMaxSize = double.PositiveInfinity;

    /// <summary>
    ///     The default minimum size constraint (0.0).
    /// </summary>
    public const double DefaultMinSize = 0.0;

    /// <summary>
    ///     Represents an automatically sized column.
    /// </summary>
    public static readonly GridDimensionDefinition Auto = new(GridLength.Auto, DefaultMinSize, DefaultMaxSize);

    /// <summary>
    ///     Represents a star-sized column.
    /// </summary>
    public static readonly GridDimensionDefinition Star = new(GridLength.Star, DefaultMinSize, DefaultMaxSize);

    /// <summary>
    ///     Constructs a <see cref="GridDimensionDefinition" /> using the default star definition.
    /// </summary>
    public GridDimensionDefinition()
        : this(1.0, GridUnitType.Star, DefaultMinSize, DefaultMaxSize)
    {
    }

    /// <summary>
    ///     Constructs a <see cref="GridDimensionDefinition" /> based on the specified measurements and constraints.
    /// </summary>
    public GridDimensionDefinition(
        double value,
        GridUnitType type,
        double minSize = DefaultMinSize,
        double maxSize = DefaultMaxSize)
        : this(new GridLength(value, type), minSize, maxSize)
    {
    }

    /// <summary>
    ///     Constructs a <see cref="GridDimensionDefinition" /> based on a <see cref="GridLength" /> with constraints.
    /// </summary>
    /// <param name="size">The desired size of the dimension.</param>
    /// <param name="minSize">The minimum allowed size. Must be non-negative.</param>
    /// <param name="maxSize">The maximum allowed size. Must be greater than or equal to <paramref name="minSize" />.</param>
    /// <exception cref="ArgumentOutOfRangeException">Thrown when constraints are invalid.</exception>
    public GridDimensionDefinition(
        GridLength size,
        double minSize = DefaultMinSize,
        double maxSize = DefaultMaxSize)
    {
        // The minimum is checked first, so a call with both values invalid reports minSize. The
        // shared Auto and Star instances pass 0 and positive infinity, which satisfy both checks.
        if (minSize < 0) throw new ArgumentOutOfRangeException(nameof(minSize), "Minimum size must be greater than or equal to zero");
        // A maximum equal to the minimum is allowed and pins the dimension to one size. The
        // default maximum of positive infinity means no upper bound.
        if (maxSize < minSize) throw new ArgumentOutOfRangeException(nameof(maxSize), "Maximum size must be greater than or equal to minimum size");

        // Size is stored without being checked against the constraints. All three properties are
        // get-only, so callers cannot change the shared Auto and Star instances.
        Size = size;
        MinSize = minSize;
        MaxSize = maxSize;
    }

    /// <summary>
    ///     Gets the maximum allowed size for this dimension.
    /// </summary>
    public double MaxSize { get; }

    /// <summary>
    ///     Gets the minimum allowed size for this dimension.
    /// </summary>
    public double MinSize { get; }

    /// <summary>
    ///     Gets the desired size for this dimension.
    /// </summary>
    public GridLength Size { get; }
}
