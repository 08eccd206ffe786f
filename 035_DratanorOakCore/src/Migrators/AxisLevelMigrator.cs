/*
 * Extension methods on a migration message turn an integer stored under an old field into an axis
 * level written to a new field. The integer is read as one of two private enums that mirror older
 * stored values. Both methods return at once when the target field is already explicitly set, so
 * an explicit new value is never overwritten. Missing or unmatched old values fall to a default
 * level.
 */
using Dratanor.Oak.Core.Plotting;
using Dratanor.Foundation;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Migrators;

public static class AxisLevelMigrator
{
    /// <summary>
    /// The date granularity older customizations stored, coarsest first as DateAxisLabelGranularity runs.
    /// </summary>
    private enum OldDateGranularityEnum { Year, Quarter, Month, Week, EveryDay }

    /// <summary>
    /// The date level older label customizations stored.
    /// </summary>
    private enum OldDateLevelEnum { Days, Months, Years }

    /// <summary>
    /// Maps the old granularity to the matching DateAxisLevel. A missing value or any int outside
    /// the enum falls to Year; for example, a stored 3 is Week and becomes DateAxisLevel.Weeks.
    /// </summary>
    public static void MigrateFromOldDateGranularityEnum(this IMigrationMessage message, uint fromField, uint toField)
    {
        if (message.IsExplicitlySet(toField))
            return;
        
        // The stored int is matched by member position in the private enum, so reordering its
        // members would change every migrated result; a null read stays null and hits the discard
        // arm.
        var v1Enum = (OldDateGranularityEnum?)message.GetMemberValueNullable<int>(fromField);
        
        var newAxisLevel = v1Enum switch
        {
            OldDateGranularityEnum.Year       => DateAxisLevel.Year,
            OldDateGranularityEnum.Quarter    => DateAxisLevel.Quarters,
            OldDateGranularityEnum.Month      => DateAxisLevel.Month,
            OldDateGranularityEnum.Week       => DateAxisLevel.Weeks,
            OldDateGranularityEnum.EveryDay   => DateAxisLevel.Day,
            _                                 => DateAxisLevel.Year
        };
        
        message.OverwriteValue(toField, newAxisLevel);
    }

    /// <summary>
    /// Maps the old label level one step coarser: Days becomes Month, while Months and Years both
    /// become Year. A missing or unknown value gives a category axis level rather than a date
    /// level.
    /// </summary>
    public static void MigrateOldDateLevel(this IMigrationMessage message, uint fromField, uint toField)
    {
        if (message.IsExplicitlySet(toField))
            return;
        
        var v1Enum = (OldDateLevelEnum?)message.GetMemberValueNullable<int>(fromField);

        IAxisLevel newAxisLevel = v1Enum switch
        {
            OldDateLevelEnum.Days => DateAxisLevel.Month,
            OldDateLevelEnum.Months => DateAxisLevel.Year,
            OldDateLevelEnum.Years => DateAxisLevel.Year,
            _ => CategoryAxisLevel.Create()
        };
        
        message.OverwriteValue(toField, newAxisLevel);
    }
}
