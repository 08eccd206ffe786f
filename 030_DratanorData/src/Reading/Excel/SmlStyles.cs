using System.Collections;
using System.Collections.Immutable;
using Dratanor.SpreadsheetML;

namespace Dratanor.Data.Reading.Excel;

/// <summary>
/// The styles of a SpreadsheetML workbook by ID, each with what it takes from its parent styles
/// filled in.
/// </summary>
public sealed class SmlStyles(ImmutableDictionary<string, Style> styles) : IEnumerable<KeyValuePair<string, Style>>
{
    public Style? TryGetStyle(string? id) => id is not null && styles.TryGetValue(id, out var style) ? style : null;

    public IEnumerator<KeyValuePair<string, Style>> GetEnumerator() => styles.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

/// <summary>
/// Builds <see cref="SmlStyles"/>: a style's unset number format, font, alignment, borders and
/// interior come from its parent, and so on up the chain.
/// </summary>
public static class SmlStyleBuilder
{
    public static SmlStyles Build(ImmutableDictionary<string, Style> styles)
    {
        var resolved = new Dictionary<string, Style>();

        Style Resolve(Style style, int depth)
        {
            if (resolved.TryGetValue(style.Id, out var done))
            {
                return done;
            }

            // A chain longer than the number of styles can only be a cycle: the style keeps its own parts.
            if (style.Parent is null || depth > styles.Count || !styles.TryGetValue(style.Parent, out var parentStyle))
            {
                return resolved[style.Id] = style;
            }

            var parent = Resolve(parentStyle, depth + 1);
            return resolved[style.Id] = new Style(
                style.Id,
                style.Name,
                style.Parent,
                style.NumberFormat ?? parent.NumberFormat,
                style.Font ?? parent.Font,
                style.Alignment ?? parent.Alignment,
                style.Borders.IsDefaultOrEmpty ? parent.Borders : style.Borders,
                style.Interior ?? parent.Interior);
        }

        foreach (var style in styles.Values)
        {
            Resolve(style, 0);
        }

        return new SmlStyles(resolved.ToImmutableDictionary());
    }
}
