using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Represents the current state of document to template object synchronization.
/// </summary>
/// <param name="Pages">Mapping of page numbers to template page synchronization states.</param>
public record TemplateDocumentSynchronizationState(
    ImmutableDictionary<PageKey, TemplatePageSynchronizationState> Pages)
{
    /// <summary>
    /// Gets an empty instance of <see cref="TemplateDocumentSynchronizationState"/>.
    /// </summary>
    public static TemplateDocumentSynchronizationState Empty => new TemplateDocumentSynchronizationState(
        ImmutableDictionary<PageKey, TemplatePageSynchronizationState>.Empty);

    /// <summary>
    /// Sets the synchronization state of a document template page.
    /// </summary>
    /// <param name="pageKey">Number of page for which to set the object.</param>
    /// <param name="pageState">Synchronization state of the template page.</param>
    /// <returns>new state of the synchronization.</returns>
    public TemplateDocumentSynchronizationState SetPage(PageKey pageKey, TemplatePageSynchronizationState pageState) => this with
    {
        Pages = Pages.SetItem(pageKey, pageState)
    };

    /// <summary>
    /// Includes a template page in the synchronization state model with no object synchronization states.
    /// </summary>
    /// <param name="pageKey">Number of the page to include.</param>
    /// <returns>new state of the synchronization.</returns>
    public TemplateDocumentSynchronizationState AddPage(PageKey pageKey) => this with
    {
        Pages = Pages.SetItem(pageKey, TemplatePageSynchronizationState.Empty)
    };

    /// <summary>
    /// Locates the synchronization state of a document template page.
    /// </summary>
    /// <param name="pageKey">Number of page for which to locate the template page synchronization state.</param>
    /// <param name="state">Synchronization state at the given page.</param>
    /// <returns>True if the page was found; False otherwise.</returns>
    public bool TryGetValue(PageKey pageKey, out TemplatePageSynchronizationState state) =>
        Pages.TryGetValue(pageKey, out state);

    /// <summary>
    /// Sets the synchronization state of an designated object on a document template page.
    /// </summary>
    /// <param name="pageKey">Number of page to set.</param>
    /// <param name="pageObjectKey">Key of the object on the page to include in the synchronization model.</param>
    /// <param name="state">Synchronization state of the designated object.</param>
    /// <returns>new state of the synchronization.</returns>
    public TemplateDocumentSynchronizationState SetPageObject(
        PageKey pageKey,
        PageObjectKey pageObjectKey,
        TemplateSynchronizationState state)
    {
        // A page that has not been added yet starts from an empty page state, so setting an object
        // never fails for an unknown page and implicitly adds that page.
        if (!Pages.TryGetValue(pageKey, out var pageState))
        {
            pageState = TemplatePageSynchronizationState.Empty;
        }

        // The page state is immutable here: SetObject returns a new page state, which must be
        // written back through SetPage or the change is lost.
        pageState = pageState.SetObject(pageObjectKey, state);

        // SetPage replaces any existing entry for the key, so this returns a new document state
        // and leaves the current instance unchanged for callers still holding it.
        return SetPage(pageKey, pageState);
    }
}
