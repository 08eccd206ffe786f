/*
 * Computes the next agenda selection when a column inside a chapter is targeted. The public
 * Resolve finds the last selection result for this page object. The private Resolve finds the
 * nearest chapter annotation on the node path. ResolveNormal then picks a chapter selection from
 * that chapter and the current sub-selection, and wraps it in a column selection for
 * Annotation.ColumnKey. Mode is stored, but every mode takes the same path.
 */
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.Selection;

public sealed class AgendaColumnSelectionProcess : IProcess<PageSelectionResult, PageSelection>
{
    public AgendaColumnSelectionProcess(
        DocumentModel.PageObjectKey pageObjectKey,
        ISyntaxNodePath nodePath,
        AgendaColumnAnnotation annotation,
        SelectionMode mode)
    {
        PageObjectKey = pageObjectKey;
        NodePath = nodePath;
        Annotation = annotation;
        Mode = mode;
    }

    public AgendaColumnAnnotation Annotation { get; }
    public SelectionMode Mode { get; }
    public ISyntaxNodePath NodePath { get; }
    public DocumentModel.PageObjectKey PageObjectKey { get; }

    IAgendaChapterSelection ResolveNormalChapter(
        AgendaPageObjectSelection currentSelection,
        AgendaChapterAnnotation targetedChapter)
    {
        // existing is the chapter part that AgendaSelectionModule.GetChapterSelection derives from
        // the current sub-selection. When there is none, the column starts on the active chapter
        // or on all inactive chapters.
        var existing = AgendaSelectionModule.GetChapterSelection(currentSelection.SubSelection);

        if(currentSelection.SubSelection == null ||
           existing == null)
        {
            if(targetedChapter.IsActive)
            {
                return new AgendaActiveChapterSelection();
            }

            return new AgendaAllInactiveChapterSelection();
        }

        var newKey = targetedChapter.AgendaChapterKey;

        // Arms are tried in order, so an active target always wins. Example: existing all-inactive
        // under a column selection with inactive target K gives single K. An existing single
        // selection of another chapter also moves to K, and every unmatched case keeps existing.
        return existing switch
        {
            _ when targetedChapter.IsActive =>
                new AgendaActiveChapterSelection(),

            AgendaActiveChapterSelection when !targetedChapter.IsActive =>
                new AgendaAllInactiveChapterSelection(),

            AgendaAllInactiveChapterSelection
                when currentSelection.SubSelection is AgendaColumnSelection =>
                    new AgendaSingleChapterSelection(newKey),

            AgendaSingleChapterSelection scs when
                scs.Key != newKey =>
                    new AgendaSingleChapterSelection(newKey),

            AgendaAllChaptersSelection =>
                new AgendaAllInactiveChapterSelection(),

            _ => existing,
        };
    }

    IAgendaSubSelection ResolveNormal(
        AgendaPageObjectSelectionResult? lastResult,
        AgendaPageObjectSelection currentSelection,
        AgendaChapterAnnotation targetedChapter)
    {
        var containingChapter = ResolveNormalChapter(
            currentSelection, targetedChapter);

        return AgendaColumnSelection.Create(
            Annotation.ColumnKey, containingChapter);
    }

    IAgendaSubSelection? Resolve(
        AgendaPageObjectSelectionResult? lastResult,
        AgendaPageObjectSelection currentSelection)
    {
        // Without an enclosing chapter annotation the sub-selection becomes null.
        var containingChapter = NodePath.GetClosestAnnotationOfType<
            AgendaChapterAnnotation>();

        if(containingChapter == null)
        {
            return null;
        }

        var targetedChapter = containingChapter;

        // The switch has only a discard arm, so Mode has no effect on the result.
        return Mode switch
        {
            _ => ResolveNormal(lastResult, currentSelection, targetedChapter),
        };
    }

    public PageSelection Resolve(PageSelectionResult input)
    {
        var lastResult = input.PageObjectSelections.OfType<AgendaPageObjectSelectionResult>()
            .FirstOrDefault(x => x.PageObjectKey == PageObjectKey);

        var initialSelection = lastResult?.AgendaObjectSelection ??
            new AgendaPageObjectSelection(PageObjectKey);

        var subSelection = Resolve(lastResult, initialSelection);

        // Only the sub-selection is replaced, and the returned PageSelection holds this page
        // object alone.
        initialSelection = initialSelection with
        {
            SubSelection = subSelection,
        };

        return PageSelection.Create([initialSelection]);
    }
}
