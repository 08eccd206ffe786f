/*
 * Copies a culture's number decimal and group separators into a LocalizationInfo; no other culture
 * setting is used.
 */
using System.Globalization;

namespace Dratanor.Data.TextRendering.NumberSegments;

public static class LocalizationInfoFactory
{
    public static LocalizationInfo CreateFromCulture(CultureInfo cultureInfo)
    {
        var decimalSeparator = cultureInfo.NumberFormat.NumberDecimalSeparator;
        var groupSeparator = cultureInfo.NumberFormat.NumberGroupSeparator;
        return new LocalizationInfo(decimalSeparator, groupSeparator);
    }
}
