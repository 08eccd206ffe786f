/*
 * Builds a color scheme resolver for whichever page is active in the window when Create is called.
 * It pairs the session project's resources with a theme color collection built from that page's
 * color settings. Create reads the window state on each call. It throws InvalidOperationException
 * if no page is active or if the active key matches no page in the project.
 */
using System;

using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Theming;

public sealed class ColorSchemeResolverFactory : IColorSchemeResolverFactory
{
    private readonly IProjectInspection _projectInspection;
    private readonly IThemeColorVariationGenerator _variationGenerator;
    private readonly IWindow _window;

    public ColorSchemeResolverFactory(IWindow window, IProjectInspection projectInspection, IThemeColorVariationGenerator variationGenerator)
    {
        _window = window;
        _projectInspection = projectInspection;
        _variationGenerator = variationGenerator ?? throw new ArgumentNullException(nameof(variationGenerator));
    }

    public IColorSchemeResolver Create()
    {
        Project project = _window.Session.Project;
        Resources.ResourceCollection resources = project.Resources;

        PageKey? pageKey = _window.ActivePageKey;

        if (pageKey == null)
        {
            throw new InvalidOperationException("No active Page");
        }

        Page page = _projectInspection.FindPage(project, pageKey.Value);
        if (page == null)
        {
            throw new InvalidOperationException("Unknown PageKey");
        }

        // The generator is passed along, so shades are computed when they are looked up rather
        // than built here.
        PowerPointThemeColorCollection source = PowerPointThemeColorCollection.Create(page.Settings.PageColors, _variationGenerator);

        return new ColorSchemeResolver(resources, source);
    }
}
