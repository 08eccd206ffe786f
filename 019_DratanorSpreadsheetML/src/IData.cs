/*
 * Read-only shape of cell data: inline pieces, a ticked flag and the DataType.
 */
using System.Collections.Immutable;

namespace Dratanor.SpreadsheetML;

public interface IData
{
    ImmutableArray<IInline> Inlines { get; }
    bool Ticked { get; }
    DataType Type { get; }
}
