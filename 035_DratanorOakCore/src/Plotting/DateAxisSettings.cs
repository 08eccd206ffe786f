using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// The stored settings of a Gantt date axis: its range (automatic from the content, or manual), its
/// levels, and whether weekends are shown and shaded.
/// </summary>
public sealed record DateAxisSettings(
    ModableValue<DateTime, AxisValueMode> MinValue,
    ModableValue<DateTime, AxisValueMode> MaxValue,
    DateAxisGranularity Levels,
    bool ShadeWeekends,
    bool ShowWeekends)
{
    public sealed class Serializer : CompositeSerializer<DateAxisSettings>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ModableValue<DateTime, AxisValueMode>>(0, nameof(MinValue));
            RegisterMember<ModableValue<DateTime, AxisValueMode>>(1, nameof(MaxValue));
            RegisterMember<DateAxisGranularity>(2, nameof(Levels));
            RegisterMember<bool>(3, nameof(ShadeWeekends));
            RegisterMember<bool>(4, nameof(ShowWeekends));
        }
    }
}
