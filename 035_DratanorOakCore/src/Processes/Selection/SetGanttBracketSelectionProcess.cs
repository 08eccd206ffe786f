/*
 * Replaces the page selection with one Gantt object whose bracket selection has one entry per
 * given bracket key. CreateSelection builds that object selection with a with-expression on
 * GanttObjectSelection.Create, and Resolve wraps it in a new page selection.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public sealed class SetGanttBracketSelectionProcess :
    IProcess<PageSelectionResult, PageSelection>
{
    private readonly PageObjectKey PageObjectKey;
    private readonly ImmutableHashSet<GanttBracketKey> GanttBracketKeys;

    public SetGanttBracketSelectionProcess(PageObjectKey PageObjectKey, ImmutableHashSet<GanttBracketKey> GanttBracketKeys)
    {
        this.PageObjectKey = PageObjectKey;
        this.GanttBracketKeys = GanttBracketKeys;
    }

    private GanttObjectSelection CreateSelection()
    {
        return GanttObjectSelection.Create(PageObjectKey) with
        {
            Brackets = [..GanttBracketKeys.Select((p => new GanttBracketSelection(p)))]
        };
    }

    public PageSelection Resolve(PageSelectionResult input)
    {
        var selection = CreateSelection();

        return selection != null
            ? PageSelection.Create([selection])
            : input.Selection;
    }
}
