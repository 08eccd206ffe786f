/*
 * Describes a matrix of columns by rows in which every cell has the same size and no gaps separate
 * the cells. The horizontal and vertical factories fix the row count or the column count to 1.
 * Point is stored, but the edge math ignores it, so positions are offsets from the grid start.
 */
using System.Collections.Immutable;

using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;

namespace Dratanor.Oak.Core.Processes;

public sealed class UniformMatrixInfoProvider : IMatrixInfoProvider
{
    /// <summary>
    /// Size of a single cell, not of the whole grid.
    /// </summary>
    private readonly Size _size;

    public static UniformMatrixInfoProvider CreateHorizontal(Point point, Size size, int columns)
    {
        return new UniformMatrixInfoProvider(point, size, columns, 1);
    }
    
    public static UniformMatrixInfoProvider Create(Point point, Size size, int columns, int rows)
    {
        return new UniformMatrixInfoProvider(point, size, columns, rows);
    }

    public static UniformMatrixInfoProvider CreateVertical(Point point, Size size, int rows)
    {
        return new UniformMatrixInfoProvider(point, size, 1, rows);
    }

    private UniformMatrixInfoProvider(Point point, Size size, int columns, int rows)
    {
        Point = point;
        _size = size;
        RowCount = rows;
        ColumnCount = columns;
    }

    public int ColumnCount { get; }
    public Point Point { get; }
    public int RowCount { get; }

    /// <summary>
    /// No gaps are returned because the cells sit edge to edge.
    /// </summary>
    public ImmutableArray<double> GetColumnGaps()
    {
        return [];
    }

    public ImmutableArray<double> GetRowGaps()
    {
        return [];
    }

    // Positions are measured from the grid's start, as for grid-arranged matrices; every cell has
    // the same size.
    public double GetColumnLeft(int index) => index * _size.Width;

    /// <summary>
    /// With a width of 50, column 2 spans 100 to 150. Indexes are not checked against ColumnCount,
    /// so any index yields a position.
    /// </summary>
    public double GetColumnRight(int index) => (index + 1) * _size.Width;

    public double GetColumnWidth(int column) => _size.Width;

    public double GetRowTop(int index) => index * _size.Height;

    public double GetRowBottom(int index) => (index + 1) * _size.Height;

    public double GetRowHeight(int index) => _size.Height;
}
