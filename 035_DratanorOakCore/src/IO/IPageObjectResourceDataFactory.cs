using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.IO;

/// <summary>
/// Bundles a page object with its data service and the resources it uses.
/// </summary>
public interface IPageObjectResourceDataFactory
{
    PageObjectResourceData Create(IPageObject pageObject, Maybe<IDataService> dataService, ImmutableArray<IResourceItem> resources);

    /// <summary>
    /// Bundles the page object for a copy; a theme is kept only when one is stored for it.
    /// </summary>
    PageObjectResourceData Create(Project project, PageObjectKey pageObjectKey);

    /// <summary>
    /// Bundles the page object for a template, with the theme of its page.
    /// </summary>
    PageObjectResourceData CreateTemplate(Project project, PageObjectKey pageObjectKey);
}
