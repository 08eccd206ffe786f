using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Readers.Excel;

/// <summary>
/// A value set into a worksheet cell (one-based row and column) before the data is read.
/// </summary>
public sealed record ExcelScenarioValue(int Row, int Col, string Value) : IDataEquatable<ExcelScenarioValue>
{
    public bool IsDataEqual(ExcelScenarioValue other) => Equals(other);

    public sealed class Serializer : CompositeSerializer<ExcelScenarioValue>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<int>(0, nameof(Row));
            RegisterMember<int>(1, nameof(Col));
            RegisterMember<string>(2, nameof(Value));
        }
    }
}
