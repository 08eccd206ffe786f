using System;
using System.Linq;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Theming;

using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

/// <summary>
/// Builds the colour swatches of one window: the standard colours, the theme colours of the page
/// (the active page, or the page that holds the given page object) with their variations, the
/// recent colours given, and the customer's custom colours (as the customer flags pick the colour
/// scheme loaders: DorbeNor Norway over Zalvaro, else the add-in's own).
/// </summary>
public sealed class ColorSwatchSourceFactory : IColorSwatchSourceFactory
{
    private readonly IConfiguration _configuration;
    private readonly IRecentColorCollection _recentColors;
    private readonly IThemeColorVariationGenerator _variationGenerator;
    private readonly IWindow _window;

    public ColorSwatchSourceFactory(IWindow window, IConfiguration configuration, IRecentColorCollection recentColors, IThemeColorVariationGenerator variationGenerator)
    {
        _window = window ?? throw new ArgumentNullException(nameof(window));
        _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        _recentColors = recentColors ?? throw new ArgumentNullException(nameof(recentColors));
        _variationGenerator = variationGenerator ?? throw new ArgumentNullException(nameof(variationGenerator));
    }

    /// <summary>
    /// The swatches of the page active now; throws when no page is active.
    /// </summary>
    public IColorSwatchSource Create()
    {
        PageKey pageKey = _window.ActivePageKey ?? throw new InvalidOperationException("No active Page");
        Page page = _window.Session.Project.Document.Pages.FirstOrDefault(p => p.Key == pageKey)
                    ?? throw new InvalidOperationException("Unknown PageKey");

        return Create(page);
    }

    /// <summary>
    /// The swatches of the page that holds the page object; throws when no page holds it.
    /// </summary>
    public IColorSwatchSource Create(PageObjectKey pageObjectKey)
    {
        Page page = _window.Session.Project.Document.Pages.FirstOrDefault(p => p.Objects.Any(o => o.Key == pageObjectKey))
                    ?? throw new InvalidOperationException("Unknown PageObjectKey");

        return Create(page);
    }

    private IColorSwatchSource Create(Page page)
    {
        ICustomColorCollection customColors = _configuration.IsEnabled("Customer_DorbeNor_Norway") ? new PowerPointDorbeNorNorwayColorCollection()
            : _configuration.IsEnabled("Customer_Zalvaro") ? new PowerPointZalvaroColorCollection()
            : new PowerPointGruntColorCollection();

        return new StructuredColorCollectionSource(
            new PowerPointStandardColorCollection(),
            PowerPointThemeColorCollection.Create(page.Settings.PageColors, _variationGenerator),
            _recentColors,
            customColors);
    }
}
