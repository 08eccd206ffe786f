using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// Labels the levels that the resolution of the axis leaves room for.
/// </summary>
public sealed record AutomaticDateCategoryAxisGranularity : IDateCategoryAxisGranularity
{
    public sealed class Serializer : CompositeSerializer<AutomaticDateCategoryAxisGranularity>
    {
        protected override void Configure() => SkipConstructor = true;
    }
}
