using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// The granularity of charts saved before granularity could be chosen: months when there is room,
/// and always years.
/// </summary>
public sealed record LegacyDateCategoryAxisGranularity : IDateCategoryAxisGranularity
{
    public sealed class Serializer : CompositeSerializer<LegacyDateCategoryAxisGranularity>
    {
        protected override void Configure() => SkipConstructor = true;
    }
}
