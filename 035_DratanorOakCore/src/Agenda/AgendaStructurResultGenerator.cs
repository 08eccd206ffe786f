using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.Tables.Dimensions;

namespace Dratanor.Oak.Core.Agenda;

/// <summary>
/// Builds the agendas of a project. A page with an agenda master section starts a new agenda with
/// that master; pages before the first one use the initial master. Each agenda lists its chapters
/// in page order and numbers them by their levels.
/// </summary>
public static class AgendaStructurResultGenerator
{
    public static ResourceItemKey InitialAgendaMasterResourceKey { get; } = ResourceItemKey.Create(Guid.Parse("5b0d6c7e-2f1a-4e8b-9c3d-7a6f4e2b1d90"));

    /// <summary>
    /// The result of every agenda chapter and table of contents, by the key of its page object.
    /// </summary>
    public static ImmutableDictionary<PageObjectKey, IAgendaStructureResult> GenerateFrom(Project project)
    {
        var results = ImmutableDictionary.CreateBuilder<PageObjectKey, IAgendaStructureResult>();
        var masterKey = InitialAgendaMasterResourceKey;
        var chapters = ImmutableList.CreateBuilder<AgendaStructureChapterResult>();
        var tableOfContents = ImmutableList.CreateBuilder<AgendaTableOfContentResult>();
        ChapterIndex? previousIndex = null;

        void CompleteAgenda()
        {
            if (chapters.Count > 0 || tableOfContents.Count > 0)
            {
                var result = Create(project.Resources, masterKey, chapters.ToImmutable(), tableOfContents.ToImmutable());
                foreach (var chapter in chapters)
                {
                    results[chapter.Key.ToPageObjectKey()] = result;
                }

                foreach (var toc in tableOfContents)
                {
                    results[toc.Key] = result;
                }
            }

            chapters.Clear();
            tableOfContents.Clear();
            previousIndex = null;
        }

        for (var i = 0; i < project.Document.Pages.Length; i++)
        {
            var page = project.Document.Pages[i];
            if (page.AgendaMasterSection.HasValue)
            {
                CompleteAgenda();
                masterKey = page.AgendaMasterSection.Value;
            }

            var pageInfo = new PageInfo(page, i);
            foreach (var chapter in page.Objects.OfType<AgendaChapterObject>())
            {
                previousIndex = GetNextIndex(previousIndex, chapter.Data.ChapterLevel);
                chapters.Add(new AgendaStructureChapterResult(AgendaStructureChapterKey.CreateFrom(chapter.Key), chapter.Data, previousIndex, pageInfo));
            }

            foreach (var toc in page.Objects.OfType<AgendaTableOfContentObject>())
            {
                tableOfContents.Add(new AgendaTableOfContentResult(toc.Key, pageInfo));
            }
        }

        CompleteAgenda();
        return results.ToImmutable();
    }

    /// <summary>
    /// The number of the chapter that follows previous at the given level: 1, 2 ... at the same
    /// level, 2.1 after 2 one level deeper, 3 after 2.4 one level higher. The first chapter gets
    /// the first number of its level.
    /// </summary>
    public static ChapterIndex GetNextIndex(ChapterIndex? previous, ChapterLevel level)
    {
        if (previous is null)
        {
            return ChapterIndex.First.SetLevel(level);
        }

        if (level > previous.Level)
        {
            return previous.SetLevel(level);
        }

        return previous.SetLevel(level).IncrementIndex();
    }

    private static AgendaStructureResult Create(ResourceCollection resources, ResourceItemKey masterKey, ImmutableList<AgendaStructureChapterResult> chapters, ImmutableList<AgendaTableOfContentResult> tableOfContents)
    {
        var found = resources.FindItem<AgendaMasterResource>(masterKey);
        var master = found.HasValue ? found.Value : AgendaMasterResource.Create(masterKey, new VerticalListAgendaDesign());
        var columns = new[]
            {
                AgendaColumnKeys.Structure.Level,
                AgendaColumnKeys.Structure.Title,
                AgendaColumnKeys.Structure.Description,
                AgendaColumnKeys.Structure.Responsible,
                AgendaColumnKeys.Structure.Duration,
                AgendaColumnKeys.Structure.PageNumber,
            }
            .Select(key => new AgendaStructureColumnResult(key, master.Structure.IsColumnVisible(key) ? DimensionVisibility.Visible : DimensionVisibility.Hidden))
            .ToImmutableList();
        return AgendaStructureResult.Create(master, columns, chapters, tableOfContents);
    }
}
