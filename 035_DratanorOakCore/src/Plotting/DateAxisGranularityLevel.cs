using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// One level (days, weeks, months ...) of a Gantt date axis: whether its labels are shown, and
/// whether its periods are divided by separator lines and shaded alternately.
/// </summary>
public sealed record DateAxisGranularityLevel(bool Show, bool Separator, bool Shade)
{
    public sealed class Serializer : CompositeSerializer<DateAxisGranularityLevel>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<bool>(0, nameof(Show));
            RegisterMember<bool>(1, nameof(Separator));
            RegisterMember<bool>(2, nameof(Shade));
        }
    }
}
