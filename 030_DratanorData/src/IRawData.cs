using Dratanor.Data.Infrastructure;

namespace Dratanor.Data;

/// <summary>
/// A grid of values read by column and row, with the definitions of its columns and rows.
/// </summary>
public interface IRawData<out T> where T : class
{
    IReadOnlyList<DataDimensionDefinition> Columns { get; }

    IReadOnlyList<DataDimensionDefinition> Rows { get; }

    T this[int columnIndex, int rowIndex] { get; }
}
