using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Filtering.Filters;

/// <summary>
/// A filter that reads its values from a value source, which cloning and import remap.
/// </summary>
public interface IValueMappedFilter : IFilter
{
    ValueSource ValueSource { get; }

    IFilter WithValueSource(ValueSource valueSource);
}
