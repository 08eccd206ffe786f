/*
 * Identifies a range on one named worksheet, with record equality, an ordering and a nested
 * serializer.
 */
using Dratanor.Data.Primitives.Excel;
using Range = Dratanor.Data.Primitives.Excel.Range;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Readers.Excel;

/// <summary>
/// A range of the worksheet of the given name.
/// </summary>
public sealed record SpecificExcelRange(string Worksheet, Range Range) : IExcelRange
{
    /// <summary>
    /// Uses record equality: the same worksheet name by ordinal comparison and an equal Range.
    /// </summary>
    public bool IsDataEqual(IExcelRange other) => Equals(other);

    /// <summary>
    /// Any other kind of IExcelRange counts as smaller. Specific ranges order by worksheet name
    /// ordinally, then by column start, row start, column end and row end.
    /// </summary>
    public int CompareTo(IExcelRange other)
    {
        if (other is not SpecificExcelRange specific)
            return 1;

        var bySheet = string.CompareOrdinal(Worksheet, specific.Worksheet);
        return bySheet != 0
            ? bySheet
            : (Range.Columns.Start, Range.Rows.Start, Range.Columns.End, Range.Rows.End)
                .CompareTo((specific.Range.Columns.Start, specific.Range.Rows.Start, specific.Range.Columns.End, specific.Range.Rows.End));
    }

    public sealed class Serializer : CompositeSerializer<SpecificExcelRange>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<string>(0, nameof(Worksheet));
            RegisterMember<Range>(1, nameof(Range));
        }
    }
}
