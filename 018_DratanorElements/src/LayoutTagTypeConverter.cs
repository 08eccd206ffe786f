/*
 * Turns a layout tag into display text. ConvertTo reads each public non-indexed property of the
 * tag's runtime type and writes them as Name=value inside that type's name.
 */
using System.ComponentModel;
using System.Globalization;

namespace Dratanor.Elements;

/// <summary>
/// Shows a layout tag as text: its kind and its public values, e.g. "GridLayoutTag(Column=1, Row=0, ColumnSpan=1, RowSpan=1)".
/// </summary>
public sealed class LayoutTagTypeConverter : TypeConverter
{
    public override bool CanConvertTo(ITypeDescriptorContext? context, Type? destinationType) =>
        destinationType == typeof(string) || base.CanConvertTo(context, destinationType);

    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
    {
        if (destinationType != typeof(string) || value is not LayoutTag tag)
        {
            return base.ConvertTo(context, culture, value, destinationType);
        }

        // Indexers are skipped because GetValue without index arguments throws on them. Values are
        // formatted invariantly, ignoring the culture argument, so 1.5 never shows as "1,5".
        var values = tag.GetType().GetProperties()
            .Where(p => p.GetIndexParameters().Length == 0)
            .Select(p => FormattableString.Invariant($"{p.Name}={p.GetValue(tag)}"));
        return $"{tag.GetType().Name}({string.Join(", ", values)})";
    }
}
