/*
 * Immutable list of per-object selections on one page, starting from the shared Empty instance;
 * Select and Deselect return new instances and leave the current one unchanged, and building only
 * through Select keeps at most one entry per page object key.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.SelectionSystem;

public sealed class PageSelection
{
    [SuppressMessage("ReSharper", "CollectionNeverUpdated.Global", Justification = "Gets updated via record init")]
    public static PageSelection Empty { get; } = new([]);

    public static PageSelection Create(params ImmutableList<IPageObjectSelection> pageObjectSelections)
    {
        return new PageSelection(pageObjectSelections);
    }

    public PageSelection(ImmutableList<IPageObjectSelection> pageObjectSelections)
    {
        PageObjectSelections = pageObjectSelections;
    }

    public bool IsEmpty => PageObjectSelections.IsEmpty;

    public ImmutableList<IPageObjectSelection> PageObjectSelections { get; }

    public PageSelection Deselect(PageObjectKey pageObjectKey)
    {
        // Removes every entry with this key, not just the first; if none match, the result holds
        // the same entries as before.
        var sel = new PageSelection(PageObjectSelections.RemoveRange(
            PageObjectSelections.Where(x => x.PageObjectKey == pageObjectKey)));

        return sel;
    }

    public T? FindPageObjectSelection<T>(PageObjectKey pageObjectKey) where T : class, IPageObjectSelection
    {
        // Filters by type before matching the key, so an entry with the key but a different
        // selection type yields null.
        return PageObjectSelections.OfType<T>().FirstOrDefault(x => x.PageObjectKey == pageObjectKey);
    }

    public PageSelection Select(IPageObjectSelection pageObjectSelection)
    {
        var existing = PageObjectSelections
            .FirstOrDefault(x => x.PageObjectKey == pageObjectSelection.PageObjectKey);

        // An existing entry for the key is replaced at its position, so list order is kept;
        // otherwise the new selection is appended at the end.
        if (existing is not null)
        {
            return new PageSelection(PageObjectSelections.Replace(existing, pageObjectSelection));
        }

        return new PageSelection(PageObjectSelections.Add(pageObjectSelection));
    }
}
