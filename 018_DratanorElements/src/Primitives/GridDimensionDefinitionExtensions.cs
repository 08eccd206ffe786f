namespace Dratanor.Elements.Primitives;

/// <summary>
///     Extensions for converting <see cref="GridLength"/> and collections to
///     <see cref="GridDimensionDefinition"/> with optional size constraints.
/// </summary>
public static class GridDimensionDefinitionExtensions
{
    /// <summary>
    ///     Converts a <see cref="GridLength"/> into a <see cref="GridDimensionDefinition"/>
    ///     using default min/max size constraints.
    /// </summary>
    /// <param name="gridLength">The grid length to convert.</param>
    /// <returns>A new <see cref="GridDimensionDefinition"/>.</returns>
    public static GridDimensionDefinition ToGridDimensionDefinition(this GridLength gridLength) =>
        new(gridLength, GridDimensionDefinition.DefaultMinSize, GridDimensionDefinition.DefaultMaxSize);

    /// <summary>
    ///     Converts a <see cref="GridLength"/> into a <see cref="GridDimensionDefinition"/>
    ///     with custom min/max size constraints.
    /// </summary>
    /// <param name="gridLength">The grid length to convert.</param>
    /// <param name="minSize">The minimum size, must be >= 0.</param>
    /// <param name="maxSize">The maximum size, must be >= <paramref name="minSize"/>.</param>
    /// <returns>A new <see cref="GridDimensionDefinition"/>.</returns>
    public static GridDimensionDefinition ToGridDimensionDefinition(this GridLength gridLength, double minSize, double maxSize) =>
        new(gridLength, minSize, maxSize);

    /// <summary>
    ///     Converts an array of <see cref="GridLength"/> into an array of
    ///     <see cref="GridDimensionDefinition"/> with default constraints.
    /// </summary>
    /// <param name="gridLengths">The grid lengths to convert.</param>
    /// <returns>An array of <see cref="GridDimensionDefinition"/>.</returns>
    /// <exception cref="ArgumentNullException">If <paramref name="gridLengths"/> is null.</exception>
    public static GridDimensionDefinition[] ToGridDimensionDefinitions(this GridLength[] gridLengths)
    {
        // Null throws here. An empty input gives an empty output array.
        if (gridLengths == null) throw new ArgumentNullException(nameof(gridLengths));

        // The output has the same length and order as the input, with a new definition for each
        // element. The static Auto and Star instances are never reused.
        var definitions = new GridDimensionDefinition[gridLengths.Length];
        for (var i = 0; i < gridLengths.Length; i++)
        {
            var size = gridLengths[i];
            // The default constraints of 0 and positive infinity always pass the constructor
            // checks, so this overload never throws on an element.
            definitions[i] = new GridDimensionDefinition(
                size,
                GridDimensionDefinition.DefaultMinSize,
                GridDimensionDefinition.DefaultMaxSize);
        }
        return definitions;
    }

    /// <summary>
    ///     Converts an array of <see cref="GridLength"/> into an array of
    ///     <see cref="GridDimensionDefinition"/> with custom constraints applied to all.
    /// </summary>
    /// <param name="gridLengths">The grid lengths to convert.</param>
    /// <param name="minSize">The minimum size, must be >= 0.</param>
    /// <param name="maxSize">The maximum size, must be >= <paramref name="minSize"/>.</param>
    /// <returns>An array of <see cref="GridDimensionDefinition"/>.</returns>
    /// <exception cref="ArgumentNullException">If <paramref name="gridLengths"/> is null.</exception>
    public static GridDimensionDefinition[] ToGridDimensionDefinitions(this GridLength[] gridLengths, double minSize, double maxSize)
    {
        // Null is rejected before any constraint is looked at. With an empty array, minSize and
        // maxSize are never validated, so invalid values do not throw.
        if (gridLengths == null) throw new ArgumentNullException(nameof(gridLengths));

        var definitions = new GridDimensionDefinition[gridLengths.Length];
        for (var i = 0; i < gridLengths.Length; i++)
        {
            var size = gridLengths[i];
            // Every element gets the same minSize and maxSize. Invalid constraints therefore throw
            // ArgumentOutOfRangeException on the first element, and no partial array is returned.
            definitions[i] = new GridDimensionDefinition(size, minSize, maxSize);
        }
        return definitions;
    }
}
