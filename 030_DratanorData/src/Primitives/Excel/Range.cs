using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Primitives.Excel;

/// <summary>
/// A range of a worksheet: the columns and the rows it spans.
/// </summary>
public sealed record Range(IColumnDimensionSpan Columns, IRowDimensionSpan Rows) : IDataEquatable<Range>
{
    public bool IsDataEqual(Range other) => Equals(other);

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
