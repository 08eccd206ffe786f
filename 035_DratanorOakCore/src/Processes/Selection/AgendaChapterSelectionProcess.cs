/*
 * Computes the next agenda selection when a chapter is targeted, starting from the last selection
 * result stored for the same page object. The public Resolve finds that result. The private
 * Resolve then picks a sub-selection by Mode: direct and cycle replace it, union toggles chapters,
 * and range spans the structure's chapter order. Any multi-chapter result is then reduced to the
 * narrowest matching type: empty, active, single, all, all-inactive or a whole chapter level. The
 * active chapter is kept apart from the key list, and AdjustRange moves its key into a
 * ContainsActive flag.
 */
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.Selection;

public sealed class AgendaChapterSelectionProcess : IProcess<PageSelectionResult, PageSelection>
{
    /// <summary>
    /// ActiveChapterKey is derived from the page object key, so the targeted chapter can be
    /// compared with it by key equality.
    /// </summary>
    public AgendaChapterSelectionProcess(PageObjectKey pageObjectKey, AgendaStructureChapterKey agendaChapterKey, bool isActive, SelectionMode mode)
    {
        PageObjectKey = pageObjectKey;
        TargetChapterKey = agendaChapterKey;
        IsActive = isActive;
        Mode = mode;

        ActiveChapterKey = AgendaStructureChapterKey.CreateFrom(PageObjectKey);
    }

    public AgendaStructureChapterKey ActiveChapterKey { get; }
    public bool IsActive { get; }
    public SelectionMode Mode { get; }
    public PageObjectKey PageObjectKey { get; }
    public AgendaStructureChapterKey TargetChapterKey { get; }

    /// <summary>
    /// Removes ActiveChapterKey from the range and records its presence in the flag instead.
    /// ImmutableArray.Remove drops only the first match. This never returns null, even for an empty
    /// range.
    /// </summary>
    IAgendaSubSelection? AdjustRange(
        ImmutableArray<AgendaStructureChapterKey> chapterKeys)
    {
        var containsActive = false;

        if(chapterKeys.Contains(ActiveChapterKey))
        {
            chapterKeys = chapterKeys.Remove(ActiveChapterKey);
            containsActive = true;
        }

        return new AgendaChaptersSelection(chapterKeys, containsActive);
    }

    IAgendaSubSelection? ResolveInner(
        AgendaPageObjectSelectionResult? lastResult,
        AgendaPageObjectSelection currentSelection)
    {
        IAgendaSubSelection? result;

        // Direct and Cycle share the same replace behaviour. Any other Mode value yields null,
        // which clears the sub-selection.
        switch(Mode)
        {
            case SelectionMode.Direct:
            case SelectionMode.Cycle:
            {
                result = ResolveNormal(lastResult, currentSelection);
                break;
            }
            case SelectionMode.Union:
            {
                result = ResolveUnion(lastResult, currentSelection);
                break;
            }
            case SelectionMode.Range:
            {
                result = ResolveRange(lastResult, currentSelection);
                break;
            }
            default:
                result = null;
                break;
        }

        return result;
    }

    IAgendaSubSelection? ResolveNormal(
        AgendaPageObjectSelectionResult? lastResult,
        AgendaPageObjectSelection currentSelection)
    {
        // Both arguments are ignored, so the result depends only on IsActive and TargetChapterKey.
        if(IsActive)
        {
            return new AgendaActiveChapterSelection();
        }

        return new AgendaSingleChapterSelection(TargetChapterKey);
    }

    IAgendaSubSelection Resolve(
        AgendaPageObjectSelectionResult? lastResult,
        AgendaPageObjectSelection currentSelection)
    {
        // With no earlier result for this page object there is no chapter structure to span or
        // union against. Every mode then selects just the targeted chapter, or the active one.
        if(lastResult == null)
        {
            if(IsActive)
            {
                return new AgendaActiveChapterSelection();
            }

            return new AgendaSingleChapterSelection(TargetChapterKey);
        }

        var result = ResolveInner(lastResult, currentSelection);

        // Only multi-chapter selections are reduced here; single, active and null results pass
        // through unchanged.
        if(result is AgendaChaptersSelection cs)
        {
            result = TransformChaptersSelection(cs, lastResult);
        }

        return result;
    }

    /// <summary>
    /// lastResult is non-null here because Resolve only reaches ResolveInner after its null check.
    /// </summary>
    IAgendaSubSelection? ResolveRange(
        AgendaPageObjectSelectionResult lastResult,
        AgendaPageObjectSelection currentSelection)
    {
        var structureChapters = lastResult
            .AgendaObjectResult.StructureResult.Chapters;

        switch(currentSelection.SubSelection)
        {
            case AgendaSingleChapterSelection scs:
            {
                // Trims the structure's chapter order from both ends up to the first endpoint
                // found, which leaves the inclusive span in reverse order. Example: with chapters
                // A B C D E, target B and existing D, skipping gives B C D E, reversing gives E D
                // C B, and skipping again gives D C B. If neither endpoint is present, the span is
                // empty.
                var chapters = structureChapters
                   .Select(x => x.Key)
                   .SkipWhile(x => x != TargetChapterKey && x != scs.Key)
                   .Reverse()
                   .SkipWhile(x => x != TargetChapterKey && x != scs.Key)
                   .ToImmutableArray();

                return AdjustRange(chapters);
            }
            case AgendaChaptersSelection cs:
            {
                // Every existing key counts as an endpoint, so the span runs from the earliest to
                // the latest of the target and all existing keys.
                var existingChapterKeys = cs.Keys.Distinct();

                var chapters = structureChapters
                   .Select(x => x.Key)
                   .SkipWhile(x => x != TargetChapterKey && !existingChapterKeys.Contains(x))
                   .Reverse()
                   .SkipWhile(x => x != TargetChapterKey && !existingChapterKeys.Contains(x))
                   .ToImmutableArray();

                return AdjustRange(chapters);
            }
            case AgendaActiveChapterSelection:
            {
                if(IsActive)
                {
                    // Nothing to do here...
                    return null;
                }

                // The span runs between the target and the active chapter. AdjustRange then moves
                // the active key out into the flag.
                var chapters = structureChapters
                   .Select(x => x.Key)
                   .SkipWhile(x => x != TargetChapterKey && x != ActiveChapterKey)
                   .Reverse()
                   .SkipWhile(x => x != TargetChapterKey && x != ActiveChapterKey)
                   .ToImmutableArray();

                return AdjustRange(chapters);
            }
            default:
                // A null or unrecognised sub-selection starts a new single-chapter selection.
                return new AgendaSingleChapterSelection(TargetChapterKey);
        }
    }

    IAgendaSubSelection? ResolveUnionForChapters(
        AgendaChaptersSelection selection)
    {
        // Targeting the active chapter toggles the ContainsActive flag and leaves the keys alone.
        // Otherwise the target key is toggled in the list.
        if(IsActive)
        {
            return new AgendaChaptersSelection(
                selection.Keys,
                !selection.ContainsActive);
        }

        if(selection.Keys.Contains(TargetChapterKey))
        {
            return new AgendaChaptersSelection(
                selection.Keys.Remove(TargetChapterKey),
                selection.ContainsActive);
        }

        return new AgendaChaptersSelection(
            selection.Keys.Add(TargetChapterKey),
            selection.ContainsActive);
    }

    IAgendaSubSelection? ResolveUnion(
        AgendaPageObjectSelectionResult? lastResult,
        AgendaPageObjectSelection currentSelection)
    {
        // Example: with chapter C singly selected, targeting D gives chapters {C, D}, and
        // targeting the active chapter gives {C} with the active flag. Targeting C again gives
        // null, which clears the sub-selection. Targeting the active chapter while it alone is
        // selected also clears it.
        return currentSelection.SubSelection switch
        {
            AgendaActiveChapterSelection => IsActive ?
                null :
                AgendaChaptersSelection.Create(true, [TargetChapterKey]),

            AgendaSingleChapterSelection scs => scs.Key != TargetChapterKey && IsActive ?
                AgendaChaptersSelection.Create(true, scs.Key) :
                scs.Key != TargetChapterKey
                    ? AgendaChaptersSelection.Create(scs.Key, TargetChapterKey)
                    : null,

            AgendaChaptersSelection cs => ResolveUnionForChapters(cs),

            _ => new AgendaSingleChapterSelection(TargetChapterKey),
        };
    }

    IAgendaSubSelection? TransformChaptersSelection(
        AgendaChaptersSelection acs,
        AgendaPageObjectSelectionResult lastResult)
    {
        var selectedCount = acs.Keys.Length;
        var chapterCount = lastResult.AgendaObjectResult.StructureResult.Chapters.Count;

        // An empty key list keeps only the active chapter if the flag is set, otherwise nothing is
        // selected.
        if(selectedCount == 0)
        {
            if(acs.ContainsActive)
            {
                return new AgendaActiveChapterSelection();
            }

            return null;
        }

        if(selectedCount == 1)
        {
            // A lone key equal to ActiveChapterKey becomes the active selection even without the
            // flag.
            if(acs.Keys[0] == ActiveChapterKey)
            {
                return new AgendaActiveChapterSelection();
            }

            if(acs.ContainsActive)
            {
                // One key plus the flag stands for two chapters, so it stays a chapters selection.
                return new AgendaChaptersSelection(acs.Keys, true);
            }

            return new AgendaSingleChapterSelection(acs.Keys[0]);
        }

        if(selectedCount == chapterCount)
        {
            return new AgendaAllChaptersSelection();
        }

        // One key short of the structure's chapter count is read as every chapter when the flag is
        // set, and as every inactive chapter otherwise. Example: 5 chapters and 4 keys with the
        // flag gives AgendaAllChaptersSelection.
        if(selectedCount == chapterCount - 1)
        {
            if(acs.ContainsActive)
            {
                return new AgendaAllChaptersSelection();
            }

            return new AgendaAllInactiveChapterSelection();
        }

        // Reached only with at least two keys that cover neither all chapters nor all but one.
        if(CheckLevelResolve(acs, out var level, lastResult) && level != null)
        {
            return new AgendaChapterLevelSelection(level.Value);
        }

        return acs;
    }

    /// <summary>
    /// The returned PageSelection holds only this page object's selection, so other entries in the
    /// input are not carried over.
    /// </summary>
    public PageSelection Resolve(PageSelectionResult input)
    {
        var lastResult = input.PageObjectSelections.OfType<AgendaPageObjectSelectionResult>()
            .FirstOrDefault(x => x.PageObjectKey == PageObjectKey);

        // A page object with no prior result starts from a new selection built from its key alone.
        var initialSelection = lastResult?.AgendaObjectSelection ??
            new AgendaPageObjectSelection(PageObjectKey);

        var subSelection = Resolve(lastResult, initialSelection);

        // The record copy keeps every other field of the prior selection and replaces only the
        // sub-selection, which may be null.
        initialSelection = initialSelection with
        {
            SubSelection = subSelection,
        };

        return PageSelection.Create([initialSelection]);
    }

    static bool CheckLevelResolve(
        AgendaChaptersSelection acs,
        out ChapterLevel? level,
        AgendaPageObjectSelectionResult lastResult)
    {
        // Keeps the structure chapters whose keys are selected and groups them by level. Keys not
        // found in the structure are ignored.
        var grp = lastResult.AgendaObjectResult.StructureResult.Chapters
            .Where(x => acs.Keys.Contains(x.Key))
            .GroupBy(x => x.Data.ChapterLevel)
            .ToArray();

        // Keys spread over several levels, or matching no chapter, cannot form a level selection.
        if(grp.Length > 1 || grp.Length == 0)
        {
            level = null;
            return false;
        }

        // level is assigned before the count check, so it can be non-null on a false return. The
        // caller therefore tests the return value first.
        ChapterLevel? currentLevel = level = grp[0].Key;

        var levelChapterCount = lastResult.AgendaObjectResult.StructureResult.Chapters
            .Where(x => x.Data.ChapterLevel == currentLevel).Count();

        // True only if every chapter at that level is selected. Example: with three level-1 and
        // two level-2 chapters and both level-2 chapters selected, 2 == 2, so the result is true
        // with level 2.
        return grp[0].Count() == levelChapterCount;
    }
}
