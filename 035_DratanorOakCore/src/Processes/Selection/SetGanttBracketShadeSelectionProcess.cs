/*
 * Selects the shaded areas of brackets rather than the brackets themselves in one Gantt object.
 * Each key in the set becomes a GanttBracketShadeSelection in the object's BracketShades, and
 * Resolve puts only that object into a new page selection.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public sealed class SetGanttBracketShadeSelectionProcess :
    IProcess<PageSelectionResult, PageSelection>
{
    private readonly PageObjectKey PageObjectKey;
    private readonly ImmutableHashSet<GanttBracketKey> GanttBracketKeys;

    public SetGanttBracketShadeSelectionProcess(PageObjectKey PageObjectKey, ImmutableHashSet<GanttBracketKey> GanttBracketKeys)
    {
        this.PageObjectKey = PageObjectKey;
        this.GanttBracketKeys = GanttBracketKeys;
    }

    private GanttObjectSelection CreateSelection()
    {
        return GanttObjectSelection.Create(PageObjectKey) with
        {
            BracketShades = [..GanttBracketKeys.Select((p)=>new GanttBracketShadeSelection(p))]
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
