/*
 * Bundles the current page selection with the project result and per-object selection results, and
 * lets selection processes look up one object's result by key and type.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SelectionSystem;
using System.Collections.Immutable;
namespace Dratanor.Oak.Core.Processes.Selection;

public class PageSelectionResult
{
    public PageSelectionResult(PageSelection selection, ProjectResult projectResult, ImmutableArray<IPageObjectSelectionResult> pageObjectSelections)
    {
        Selection = selection ?? throw new ArgumentNullException(nameof(selection));
        ProjectResult = projectResult;
        PageObjectSelections = pageObjectSelections;
    }

    public ImmutableArray<IPageObjectSelectionResult> PageObjectSelections { get; }
    public ProjectResult ProjectResult { get; }
    public PageSelection Selection { get; }

    /// <summary>
    /// Returns the first result of type T with this key, or null. Results of other types that share
    /// the key are skipped.
    /// </summary>
    public T FindPageObjectResult<T>(PageObjectKey pageObjectKey) where T : class, IPageObjectSelectionResult =>
        PageObjectSelections
            .OfType<T>()
            .FirstOrDefault(x => x.PageObjectKey == pageObjectKey);

    public bool IsPageObjectSelected(PageObjectKey key) =>
        PageObjectSelections.Any(x => x.PageObjectKey == key);
}
