/*
 * Builds a color scheme resolver for the window's active page. The page key leads to the page that
 * the result inspector finds, and that page's colors plus the variation generator form a theme
 * color collection. That collection is then paired with the inspector's resources. Each Create
 * call builds a new resolver from whichever page is active at that moment.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Theming;

public sealed class ContextColorSchemeFactory : IContextColorSchemeFactory
{
    private readonly IResultInspector _resultInspector;

    private readonly IThemeColorVariationGenerator _variationGenerator;

    private readonly IWindow _window;

    public ContextColorSchemeFactory(
        IThemeColorVariationGenerator variationGenerator,
        IResultInspector resultInspector,
        IWindow window
    )
    {
        _variationGenerator = variationGenerator ?? throw new ArgumentNullException(nameof(variationGenerator));
        _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
        _window = window ?? throw new ArgumentNullException(nameof(window));
    }

    public IColorSchemeResolver Create()
    {
        // Unwrap is given the exception to raise when the window has no active page key.
        var pageKey = _window.ActivePageKey.Unwrap(new InvalidOperationException("Requires a page key"));
        var page = _resultInspector.FindPage(pageKey);

        // A key that the inspector cannot resolve fails here, before any collection is built.
        if (page is null)
        {
            throw new InvalidOperationException("Could not locate page colors");
        }

        var collection = PowerPointThemeColorCollection.Create(page.Settings.PageColors, _variationGenerator);
        var schemeResourceResolver = new ColorSchemeResolver(_resultInspector.GetResources(), collection);
        return schemeResourceResolver;
    }
}
