/*
 * Groups the four collections a color swatch source offers (standard, page theme, recent and
 * custom) into one immutable holder. Constructor arguments are stored as given, without checks.
 */
namespace Dratanor.Oak.Core.Theming;

public sealed class StructuredColorCollectionSource : IColorSwatchSource
{
    public StructuredColorCollectionSource(IStandardColorCollection standardColors, IThemeColorCollection pageColors, IRecentColorCollection recentColors, ICustomColorCollection customColors)
    {
        StandardColors = standardColors;
        PageColors = pageColors;
        RecentColors = recentColors;
        CustomColors = customColors;
    }

    public ICustomColorCollection CustomColors { get; }

    public IThemeColorCollection PageColors { get; }

    public IRecentColorCollection RecentColors { get; }

    public IStandardColorCollection StandardColors { get; }
}
