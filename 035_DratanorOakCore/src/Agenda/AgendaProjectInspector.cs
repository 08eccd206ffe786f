/*
 * Collects the numbered chapters of the agenda section that holds a given object, and filters them
 * for callers. GetAllChapters walks the pages in order and restarts its list at each page that
 * opens an agenda master section. It stops once the section holding the anchor has been read.
 * GetChapters then keeps only the results that pass the key check and the active-state check.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Grunt.Api.Models;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Agenda;

public static class AgendaProjectInspector
{

    /// <summary>
    /// Returns the chapters of the section that contains the anchor. Returns an empty sequence when
    /// no chapter or table-of-contents object on any page has that key.
    /// </summary>
    public static IEnumerable<AgendaStructureChapterResult> GetAllChapters(Project project, PageObjectKey anchor)
    {
        List<AgendaStructureChapterResult> results = [];

        ChapterIndex? previousChapterIndex = null;
        bool currentChapterFound = false;
        for (var i = 0; i < project.Document.Pages.Length; i++)
        {
            Page page = project.Document.Pages[i];
            // The section start is checked before the page's own objects, so the opening page
            // belongs to the new section. For example, with sections starting on pages 0 and 2 and
            // the anchor on page 1, reaching page 2 returns the chapters of pages 0 and 1.
            if(page.AgendaMasterSection.HasValue)
            {
                if(currentChapterFound)
                {
                    return results;
                }
                // Clearing the list and the index restarts numbering for each section, so chapters
                // from earlier sections never reach the result.
                results.Clear();
                previousChapterIndex = null;
            }

            PageInfo pageInfo = new PageInfo(page, i);

            foreach (AgendaChapterObject chapter in page.Objects.OfType<AgendaChapterObject>())
            {
                currentChapterFound |= anchor == chapter.Key;
                // Each index is derived from the previous chapter's index and this chapter's
                // level, so chapters must be visited in page order and object order.
                previousChapterIndex = AgendaStructurResultGenerator.GetNextIndex(previousChapterIndex, chapter.Data.ChapterLevel);
                
                results.Add(new AgendaStructureChapterResult(AgendaStructureChapterKey.CreateFrom(chapter.Key), chapter.Data, previousChapterIndex, pageInfo));
            }


            // A table-of-contents object can also be the anchor; it selects its section without
            // adding a result.
            foreach (AgendaTableOfContentObject chapter in page.Objects.OfType<AgendaTableOfContentObject>())
            {
                currentChapterFound |= anchor == chapter.Key;
            }
            
        }

        if (!currentChapterFound)
            return [];

        return results;
    }

    public static ImmutableArray<AgendaStructureChapterResult> GetChapters(Project project, AgendaStructureChapterKey currentChapter, ImmutableArray<AgendaStructureChapterKey> acceptedKeys, AgendaFilterActiveState activeState, AgendaFilterVisibilityState visibility)
    {
        // If either filter is None, nothing can match, so the pages are not scanned.
        if(activeState == AgendaFilterActiveState.None || visibility  == AgendaFilterVisibilityState.None)
            return ImmutableArray<AgendaStructureChapterResult>.Empty;

        return GetAllChapters(project, currentChapter.ToPageObjectKey())
            .Where(x => IsMatchingFilters(x, currentChapter, acceptedKeys, activeState, visibility))
            .ToImmutableArray();  
    }

    private static bool IsMatchingActiveFilter(AgendaStructureChapterResult result, AgendaStructureChapterKey currentChapter, AgendaFilterActiveState activeState)
    {
        // With both flags set, every chapter passes; with only Active set, just the current
        // chapter passes.
        if(activeState.HasFlag(AgendaFilterActiveState.Active) && result.Key == currentChapter)
            return true;

        if(activeState.HasFlag(AgendaFilterActiveState.Inactive) && result.Key != currentChapter)
            return true;

        return false;
    }

    private static bool IsMatchingFilters(AgendaStructureChapterResult result, AgendaStructureChapterKey currentChapter, ImmutableArray<AgendaStructureChapterKey> accpetedKeys, AgendaFilterActiveState activeState, AgendaFilterVisibilityState visibility)
    {
        return IsMatchingTargetedKey(result, accpetedKeys) &&
            IsMatchingActiveFilter(result, currentChapter, activeState) && 
            IsMatchingVisibilityFilter(result, currentChapter, visibility);
    }

    private static bool IsMatchingTargetedKey(AgendaStructureChapterResult result, ImmutableArray<AgendaStructureChapterKey> acceptedKeys)
    {
        // An empty key list means no restriction.
        return acceptedKeys.IsEmpty || acceptedKeys.Contains(result.Key);
    }

    private static bool IsMatchingVisibilityFilter(AgendaStructureChapterResult result, AgendaStructureChapterKey currentChapter, AgendaFilterVisibilityState visibility)
    {
        return true;
    }

}
