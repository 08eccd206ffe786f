/*
 * Answers column and row geometry for a grid from a GridPanel's arrange data, with the U
 * definitions as columns and the V definitions as rows.
 */
using Dratanor.Elements.Panels;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Elements;

public sealed class MatrixInfoProvider : IMatrixInfoProvider
{
    private readonly GridPanel.ArrangeData _data;

    public MatrixInfoProvider(GridPanel.ArrangeData data)
    {
        ArgumentNullException.ThrowIfNull(data);
        _data = data;
    }

    public int ColumnCount => _data.DefinitionsU.Length;

    public int RowCount => _data.DefinitionsV.Length;

    public ImmutableArray<double> GetColumnGaps() =>
        _data.GetGapsU();

    /// <summary>
    /// The left edge is the final size of the range that holds the first index columns. For index 2
    /// the range covers columns 0 and 1, and index 0 asks for an empty range.
    /// </summary>
    public double GetColumnLeft(int index) =>
        GridPanel.GetFinalSizeForRange(_data.DefinitionsU, 0, index);

    /// <summary>
    /// The range is one longer than the one GetColumnLeft uses, so the right edge of column i
    /// equals the left edge of column i + 1.
    /// </summary>
    public double GetColumnRight(int index) =>            
        GridPanel.GetFinalSizeForRange(_data.DefinitionsU, 0, index + 1);

    public double GetColumnWidth(int column) =>
        GridPanel.GetFinalSizeForRange(_data.DefinitionsU, column, 1);

    public double GetRowBottom(int index) =>
        GridPanel.GetFinalSizeForRange(_data.DefinitionsV, 0, index + 1);

    public ImmutableArray<double> GetRowGaps() =>
        _data.GetGapsV();

    public double GetRowHeight(int index) =>
        GridPanel.GetFinalSizeForRange(_data.DefinitionsV, index, 1);

    public double GetRowTop(int index) =>
        GridPanel.GetFinalSizeForRange(_data.DefinitionsV, 0, index);
}
