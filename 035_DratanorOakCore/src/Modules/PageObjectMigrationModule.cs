/*
 * Chooses how a page object is rendered: a versioned object without the SVG flag keeps its
 * original rendering, and everything else is rendered as SVG.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;
namespace Dratanor.Oak.Core.Modules;

/// <summary>
/// This module contains functions that help migrating old-verion <see cref="IPageObject"/>s.
/// </summary>
public static class PageObjectMigrationModule
{
    public static Elements.PageObjectRenderingStrategy RenderingStrategyForPageObject(IPageObject pageObject)
    {
        // An object that carries no version at all falls to the SVG branch.
        var result = pageObject is IVersionedObject versioned && !versioned.Version.IsEnabled(Migration.ObjectVersionFlag.RenderSvg)
                         ? Elements.PageObjectRenderingStrategy.Original
                         : Elements.PageObjectRenderingStrategy.AsSvg;
        return result;
    }
}
