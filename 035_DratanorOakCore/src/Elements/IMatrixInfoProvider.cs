using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Elements;

/// <summary>
/// Positions and sizes of the columns (U axis) and rows (V axis) of an arranged grid.
/// </summary>
public interface IMatrixInfoProvider
{
    int ColumnCount { get; }

    int RowCount { get; }

    ImmutableArray<double> GetColumnGaps();

    double GetColumnLeft(int index);

    double GetColumnRight(int index);

    double GetColumnWidth(int column);

    double GetRowBottom(int index);

    ImmutableArray<double> GetRowGaps();

    double GetRowHeight(int index);

    double GetRowTop(int index);
}
