/*
 * Read-only shape of a row, with the same sizing, visibility, index, span and style members as
 * IColumn plus its cells.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;

namespace Dratanor.SpreadsheetML;

public interface IRow
{
    bool AutoFitWidth { get; }
    string? Caption { get; }
    ImmutableArray<ICell> Cells { get; }
    bool Hidden { get; }
    ulong Index { get; }
    ulong Span { get; }
    Maybe<string> StyleId { get; }
    double? Width { get; }
}
