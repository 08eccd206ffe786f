using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Cloning;

using static KeyMap;

/// <summary>
/// Per-class unique cloner for
/// <see cref="Document"/>. Walks the document's
/// <see cref="Document.Pages"/> array and clones each
/// <see cref="Page"/> via the supplied
/// page cloner.
/// </summary>
public sealed class DocumentUniqueCloner
    : IUniqueCloner<Document>
{
    private readonly IUniqueCloner<Page> _pageUniqueCloner;

    public DocumentUniqueCloner(IUniqueCloner<Page> pageUniqueCloner)
    {
        _pageUniqueCloner = pageUniqueCloner;
    }

    public Document CloneWithKeyMap(Document original, KeyMap keyMap)
    {
        var pages = original.Pages;

        foreach (var oldPage in pages)
        {
            var newPage = _pageUniqueCloner.CloneWithKeyMap(
                oldPage, keyMap);
            // Replace is skipped when the page cloner returns the same instance, avoiding a
            // needless search and copy of the array.
            if (!ReferenceEquals(oldPage, newPage))
            {
                // Replace swaps the first element equal to the old page, so the array keeps its
                // order and length.
                pages = pages.Replace(oldPage, newPage);
            }
        }

        // The document is rebuilt even when no page changed.
        return original.WithPages(pages);
    }

    public KeyMap GenerateKeyMap(Document original)
    {
        var builder = CreateBuilder();

        foreach (var page in original.Pages)
        {
            builder.Add(_pageUniqueCloner.GenerateKeyMap(page));
        }

        return builder.Create();
    }
}
