/*
 * A single shared data source with no columns or rows, where every cell reads as ContentCell.Empty
 * and every dimension reports embedded origin.
 */
namespace Dratanor.Data.Infrastructure;

using System.Collections.Immutable;

public sealed class EmptyData : IData, IReadableData
{
    /// <summary>
    /// The constructor is private, so this is the only instance.
    /// </summary>
    public static readonly EmptyData Instance = new EmptyData();

    private EmptyData()
    {
        Columns = ImmutableArray<DataDimensionDefinition>.Empty;
        Rows = ImmutableArray<DataDimensionDefinition>.Empty;
    }

    public ImmutableArray<DataDimensionDefinition> Columns { get; }
    public ImmutableArray<DataDimensionDefinition> Rows { get; }

    public ContentCell GetCell(CellDataKey key) => ContentCell.Empty;
    public DataOrigin GetColumnDataOrigin(DataDimensionKey dataDimensionKey) => DataOrigin.Embedded;
    public DataOrigin GetRowDataOrigin(DataDimensionKey dataDimensionKey) => DataOrigin.Embedded;

    /// <summary>
    /// Any EmptyData counts as equal.
    /// </summary>
    public bool IsDataEqual(IData? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is not EmptyData) return false;
        return true;
    }
}
