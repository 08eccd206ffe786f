using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Primitives.Excel;

/// <summary>
/// A range of a worksheet: the columns and the rows it spans.
/// </summary>
public readonly record struct Range(IColumnDimensionSpan Columns, IRowDimensionSpan Rows)
{
    public sealed class Serializer : CompositeSerializer<Range>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<IColumnDimensionSpan>(0, nameof(Columns));
            RegisterMember<IRowDimensionSpan>(1, nameof(Rows));
        }
    }
}
