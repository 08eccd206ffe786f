using Dratanor.Data.Primitives.Excel;
using Range = Dratanor.Data.Primitives.Excel.Range;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Readers.Excel;

/// <summary>
/// A range of the worksheet of the given name.
/// </summary>
public sealed record SpecificExcelRange(string Worksheet, Range Range) : IExcelRange
{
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
