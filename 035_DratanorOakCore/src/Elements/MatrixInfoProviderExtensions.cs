namespace Dratanor.Oak.Core.Elements;

/// <summary>
///     Provides extension methods for <see cref="IMatrixInfoProvider" />.
/// </summary>
public static class MatrixInfoProviderExtensions
{
    /// <summary>
    ///     Gets the center position for a specific index.
    /// </summary>
    /// <param name="info">The matrix info provider.</param>
    /// <param name="index">The index of the column from which to determine the center position.</param>
    /// <returns>The position at the center of the column.</returns>
    public static double GetColumnCenter(this IMatrixInfoProvider info, int index) =>
        info.GetColumnLeft(index) + info.GetColumnWidth(index) / 2;

    /// <summary>
    ///     Creates an enumerable of the positions in between the columns.
    /// </summary>
    /// <param name="self">The matrix info provider.</param>
    /// <returns>The positions in between the columns.</returns>
    public static IEnumerable<double> GetBetweenColumnPositions(this IMatrixInfoProvider self)
    {
        // Returns one position fewer than the column count, at each column's right edge; for
        // example, three columns give two positions, and zero or one column give none.
        for (var i = 0; i < self.ColumnCount - 1; i++)
        {
            yield return self.GetColumnRight(i);
        }
    }
}
