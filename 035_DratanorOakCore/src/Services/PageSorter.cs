/*
 * Orders nullable page keys by the index that the page name service assigns them, and places
 * missing keys after all present ones.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Services;

public sealed class PageSorter : IComparer<PageKey?>
{
    private readonly IPageNameService _pageNameService;

    public PageSorter(IPageNameService pageNameService)
    {
        _pageNameService = pageNameService;
    }

    private int GetPageIndex(PageKey pageKey)
    {
        return _pageNameService.GetIndex(pageKey);
    }

    public int Compare(PageKey? x, PageKey? y)
    {
        if (!x.HasValue && !y.HasValue)
        {
            return 0;
        }

        if (!x.HasValue)
        {
            return 1;
        }

        if (!y.HasValue)
        {
            return -1;
        }

        // Subtracting the two indices gives the sign of the order. For example, indices 2 and 5
        // give -3, so x sorts first.
        return GetPageIndex(x.Value) - GetPageIndex(y.Value);
    }
}
