/*
 * Holds the fallback tab width and the custom tab stops that the tab calculator walks in order.
 * The factories default to no custom stops.
 */
using System.Collections.Immutable;

namespace Dratanor.Elements.Text;

public sealed record TabstopSettings(double FallbackTabWidth, ImmutableArray<TabStop> CustomTabStops)
{
    /// <summary>
    /// In points, 12.5mm.
    /// </summary>
    public const double DefaultTabWidth = 35.43307;

    public static readonly TabstopSettings Default = new(DefaultTabWidth, ImmutableArray<TabStop>.Empty);

    public static TabstopSettings Create(double defaultTabWidth) => new(defaultTabWidth, ImmutableArray<TabStop>.Empty);

    /// <summary>
    /// Stops are kept in the order given, and the calculator relies on that order.
    /// </summary>
    public static TabstopSettings Create(double defaultTabWidth, params ImmutableArray<TabStop> tabstops) => new(defaultTabWidth, tabstops);
}
