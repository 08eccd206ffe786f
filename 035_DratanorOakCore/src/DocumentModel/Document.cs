/*
 * Holds a document as an immutable ordered array of pages. Every change returns a new Document and
 * leaves the original as it was. Pages are found by their key, and data equality compares the page
 * arrays element by element.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel;

public sealed class Document : IDataEquatable<Document>
{
    public static Document Create()
    {
        return new Document([]);
    }

    public static Document Create(params ImmutableArray<Page> pages)
    {
        return new Document(pages);
    }

    public Document(ImmutableArray<Page> pages)
    {
        Pages = pages;
    }

    public ImmutableArray<Page> Pages { get; }

    public bool IsDataEqual(Document? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        // SequenceEqual uses each page's default equality, so the same pages in a different order
        // are not equal.
        return other.Pages.SequenceEqual(Pages);
    }

    public Document ReplacePage(Page page)
    {
        var maybeExistingPage = Pages.Where(x => x.Key == page.Key).MaybeExclusive();

        // A page whose key is not found is not appended; the same instance is returned unchanged.
        if (!maybeExistingPage.HasValue)
        {
            return this;
        }

        return new Document(Pages.Replace(maybeExistingPage.Value, page));
    }

    public int IndexOfPage(PageKey pageKey)
    {
        for (var index = 0; index < Pages.Length; index++)
        {
            var page = Pages[index];
            if (page.Key == pageKey)
            {
                return index;
            }
        }
        // -1 means no page has the key. If keys repeat, the first match by index wins.
        return -1;
    }

    public override string ToString()
    {
        return $"Document with {Pages.Length} page(s)";
    }

    public Document WithPages(ImmutableArray<Page> pages)
    {
        return new Document(pages);
    }

    public sealed class Serializer : CompositeSerializer<Document>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ImmutableArray<Page>>(0, nameof(Document.Pages));
        }
    }
}
