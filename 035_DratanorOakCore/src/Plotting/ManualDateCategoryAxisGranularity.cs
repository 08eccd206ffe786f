/*
 * The user's choice of labelling by years, months and days, held as three flags. It is exposed as
 * the enabled levels in order from day up to year, together with their count. The serializer
 * stores Years, Months and Days as ids 0, 1 and 2.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// The date levels the user chose to label.
/// </summary>
public sealed record ManualDateCategoryAxisGranularity(bool Years, bool Months, bool Days) : IDateCategoryAxisGranularity
{
    /// <summary>
    /// The chosen levels, finest first.
    /// </summary>
    public IEnumerable<DateAxisLevel> EnabledLevels()
    {
        if (Days) yield return DateAxisLevel.Day;
        if (Months) yield return DateAxisLevel.Month;
        if (Years) yield return DateAxisLevel.Year;
    }

    /// <summary>
    /// Runs the iterator on every call. For example, with Months and Days set the count is 2, and
    /// with no flag set it is 0.
    /// </summary>
    public int EnabledLevelsCount() => EnabledLevels().Count();

    public sealed class Serializer : CompositeSerializer<ManualDateCategoryAxisGranularity>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<bool>(0, nameof(Years));
            RegisterMember<bool>(1, nameof(Months));
            RegisterMember<bool>(2, nameof(Days));
        }
    }
}
