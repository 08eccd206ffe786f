/*
 * Read-only shape of a cell: its data, optional formula, index, merge counts, named cells and
 * optional style ID.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;

namespace Dratanor.SpreadsheetML;

public interface ICell
{
    Data Data { get; }
    string? Formula { get; }
    ulong Index { get; }
    ulong MergeAcross { get; }
    ulong MergeDown { get; }
    ImmutableArray<NamedCell> NamedCells { get; }
    Maybe<string> StyleID { get; }
}
