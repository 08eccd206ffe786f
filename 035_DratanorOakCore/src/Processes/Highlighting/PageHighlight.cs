/*
 * Holds the highlights active on the page, with an empty instance and a factory for a single
 * highlight.
 */
using System.Collections.Immutable;
using System.Runtime.InteropServices;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.Processes.Highlighting;

public class PageHighlight
{
    public static PageHighlight Highlight(IHighlight highlight)
    {
        // AsImmutableArray wraps the new one-element array without copying it.
        return new PageHighlight(ImmutableCollectionsMarshal.AsImmutableArray<IHighlight>([highlight]));
    }

    public PageHighlight(ImmutableArray<IHighlight> highlights)
    {
        Highlights = highlights;
    }

    public ImmutableArray<IHighlight> Highlights { get; }
    public static PageHighlight Empty { get; } = new PageHighlight(ImmutableArray<IHighlight>.Empty);
}
