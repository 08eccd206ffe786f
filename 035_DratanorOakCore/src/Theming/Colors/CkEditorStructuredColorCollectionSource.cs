/*
 * Bundles four color collections (standard, page, recent and custom) into a single swatch source.
 */
namespace Dratanor.Oak.Core.Theming.Colors;

public sealed class CkEditorStructuredColorCollectionSource : IColorSwatchSource
{
    /// <summary>
    /// The constructor stores each argument as given and does no null checks, so a property is null
    /// wherever the caller passed null.
    /// </summary>
    public CkEditorStructuredColorCollectionSource(IStandardColorCollection standardColors, IThemeColorCollection pageColors, IRecentColorCollection recentColors, ICustomColorCollection customColors)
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
