/*
 * Wraps a legacy locale name and a legacy date pattern as manual values for a date time modifier.
 */
using System;
using System.Globalization;

using Dratanor.Data.Localization;
using Dratanor.Data.MigrationTypes;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;

namespace Dratanor.Oak.Core.Migrators;

public sealed class DateTimeModifierMigrator
{
    /// <summary>
    /// The culture is looked up by the old name with the invariant culture passed as the fallback
    /// argument, and the result is stored in manual mode.
    /// </summary>
    internal static ModableValue<LocalizationInfo> MigrateLocale(String old) =>
        ModableValue<LocalizationInfo>.Manual(LocalizationInfo.FromCulture(CultureInfoProvider.Get(old, CultureInfo.InvariantCulture)));
    
    /// <summary>
    /// The V1 pattern is converted with a default day-month-year pattern passed as the fallback
    /// argument, and the result is stored in manual mode.
    /// </summary>
    internal static ModableValue<String> MigratePattern(String old) =>
        ModableValue<String>.Manual(DateV1FormatConverter.FromV1PatternSafe(old, "dd/mm/yyyy"));
}
