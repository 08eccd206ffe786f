using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.MigrationTypes;

namespace Dratanor.Data.Migrators;

/// <summary>
/// Maps a date saved in the older shape onto the current date value.
/// </summary>
public static class DateTimeInvariantMigrator
{
    /// <summary>
    /// The old system pattern becomes a spreadsheet pattern; one that cannot be converted, or a
    /// missing one, falls back to ISO 8601.
    /// </summary>
#pragma warning disable CS0618 // The migration types are obsolete by design.
    public static DateTimeInvariant Migrate(DateV1 input)
    {
        var pattern = input.Format?.Format is { } format
            ? DateV1FormatConverter.FromV1PatternSafe(format, DateTimeInvariantFormat.ISO8601.Pattern)
            : DateTimeInvariantFormat.ISO8601.Pattern;

        return new DateTimeInvariant(input.Value, new DateTimeInvariantFormat(pattern));
    }
#pragma warning restore CS0618
}
