namespace Dratanor.Data;

using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Excel;

/// <summary>
/// Information about row and column sizes.
/// </summary>
/// <param name="ColumnWidths">Column widths mapped by column key.</param>
/// <param name="RowHeights">Row heights mapped by row key.</param>
public record StructureProperties(
    ImmutableDictionary<DataDimensionKey, DimensionSize> ColumnWidths,
    ImmutableDictionary<DataDimensionKey, DimensionSize> RowHeights)
{
    /// <summary>
    /// Gets an instance of <see cref="StructureProperties"/> with empty <see cref="ColumnWidths"/>
    /// and <see cref="RowHeights"/>.
    /// </summary>
    public static StructureProperties Empty
        => new(ImmutableDictionary<DataDimensionKey, DimensionSize>.Empty,
              ImmutableDictionary<DataDimensionKey, DimensionSize>.Empty);

    /// <summary>
    /// Indicates whether there is some information within this object.
    /// </summary>
    public bool NotEmpty => ColumnWidths.Any() || RowHeights.Any();
}
