using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Data.Infrastructure;

/// <summary>
/// Read-only view of a page object's data over the data its data service delivers: the external
/// dimensions come first and the page object's own (embedded) dimensions after them; a cell the page
/// object holds (an overlay edit or a cell of its own grid) wins over the external cell.
/// </summary>
public sealed class CompositeData2 : IReadableData
{
    private readonly IReadableData _externalData;
    private readonly EmbeddedOverridableData _pageObjectData;

    public CompositeData2(IReadableData externalData, EmbeddedOverridableData pageObjectData)
    {
        _externalData = externalData;
        _pageObjectData = pageObjectData;
        Columns = externalData.Columns.AddRange(pageObjectData.Columns);
        Rows = externalData.Rows.AddRange(pageObjectData.Rows);
    }

    public ImmutableArray<DataDimensionDefinition> Columns { get; }

    public ImmutableArray<DataDimensionDefinition> Rows { get; }

    public ContentCell GetCell(CellDataKey key) => _pageObjectData.TryGetCell(key) ?? _externalData.GetCell(key);

    public DataOrigin GetColumnDataOrigin(DataDimensionKey dataDimensionKey)
    {
        return _pageObjectData.Columns.Any(x => x.Key == dataDimensionKey) ? DataOrigin.Embedded : _externalData.GetColumnDataOrigin(dataDimensionKey);
    }

    public DataOrigin GetRowDataOrigin(DataDimensionKey dataDimensionKey)
    {
        return _pageObjectData.Rows.Any(x => x.Key == dataDimensionKey) ? DataOrigin.Embedded : _externalData.GetRowDataOrigin(dataDimensionKey);
    }

    public bool IsDataEqual(IData? other)
    {
        if (ReferenceEquals(this, other)) return true;
        return other is CompositeData2 composite
            && _externalData.IsDataEqual(composite._externalData)
            && _pageObjectData.IsDataEqual(composite._pageObjectData);
    }
}
