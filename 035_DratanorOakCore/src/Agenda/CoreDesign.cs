using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Agenda;

/// <summary>
/// What the agenda designs share: which chapters they list and how a chapter's number reads.
/// </summary>
public static class CoreDesign
{
    /// <summary>
    /// True when a chapter below the one at the index, before the next chapter of its own level or
    /// higher, sits on a visible page.
    /// </summary>
    public static bool HasVisibleSubChapters(ImmutableList<AgendaStructureChapterResult> chapters, int index)
    {
        var level = chapters[index].ChapterIndex.Level.Value;
        for (var i = index + 1; i < chapters.Count && chapters[i].ChapterIndex.Level.Value > level; i++)
        {
            if (chapters[i].Location.Page.IsVisible)
                return true;
        }

        return false;
    }

    /// <summary>
    /// The chapter's number counted from one on each level, the levels joined by points: "2.1".
    /// </summary>
    public static string CreateChapterIndexText(ChapterIndex chapterIndex) =>
        string.Join(".", Enumerable.Range(0, (int)chapterIndex.Level.Value + 1)
            .Select(level => chapterIndex.GetIndexForLevel(new ChapterLevel((uint)level)).Value + 1));
}
