/*
 * Builds projects of pages holding one chapter each through the helpers at the top, then reads
 * agendas back through AgendaProjectInspector, either as numbered title lines or as filtered
 * titles. The tests cover numbering by level, renumbering after an indent and a page move, the
 * limits of indentation, a second agenda begun by a master section, the active and inactive
 * filters, and a level fill that must survive a later fill on one chapter. Each change returns a
 * new project or resource that the test reassigns before reading again.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.Behavior.Processes.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
using Xunit;

namespace Dratanor.Tests.OakCore.Agenda;

/// <summary>
/// An agenda is made of the chapter objects on the presentation's pages, in page order: each
/// chapter is numbered by its level, and an agenda master section starts a new agenda.
/// </summary>
public sealed class AgendaChapterTests
{
    /// <summary>
    /// Create takes no title, so the title is set afterwards through WithData with a
    /// with-expression on the chapter's data.
    /// </summary>
    private static AgendaChapterObject Chapter(string title, uint level)
    {
        var chapter = AgendaChapterObject.Create(PageObjectKey.CreateUnique(), new ChapterLevel(level), LocalizationInfo.Invariant);
        return chapter.WithData(chapter.Data with { Title = Text.FromString(title) });
    }

    /// <summary>
    /// Each page holds one chapter, so page order is chapter order.
    /// </summary>
    private static Page PageWith(AgendaChapterObject chapter) => Page.Create(PageKey.CreateUnique(), [chapter]);

    /// <summary>
    /// A fresh GUID gives each project its own key.
    /// </summary>
    private static Project ProjectOf(params Page[] pages) => Project.Create(ProjectKey.Create(Guid.NewGuid()), [.. pages]);

    // The chapters of the agenda that holds the anchor, as "number title" lines.
    private static string[] Entries(Project project, AgendaChapterObject anchor) =>
        AgendaProjectInspector.GetAllChapters(project, anchor.Key)
            .Select(result => $"{Number(result.ChapterIndex)} {result.Data.Title.ToPlainText()}")
            .ToArray();

    /// <summary>
    /// Joins the chapter's zero-based index at every level from 0 up to its own, each plus one; a
    /// level-2 chapter with indices 1, 0, 0 prints 2.1.1.
    /// </summary>
    private static string Number(ChapterIndex index) => string.Join(".",
        Enumerable.Range(0, (int)index.Level.Value + 1).Select(level => index.GetIndexForLevel(new ChapterLevel((uint)level)).Value + 1));

    [Fact]
    public void Chapters_are_numbered_by_their_levels_in_page_order()
    {
        var intro = Chapter("Intro", 0);
        var project = ProjectOf(PageWith(intro), PageWith(Chapter("Goals", 1)), PageWith(Chapter("Scope", 1)),
            PageWith(Chapter("Plan", 0)), PageWith(Chapter("Budget", 1)), PageWith(Chapter("Costs", 2)));

        // A level-0 chapter restarts the count below it: Budget after Plan is 2.1, and Costs at
        // level 2 under it is 2.1.1.
        Assert.Equal(["1 Intro", "1.1 Goals", "1.2 Scope", "2 Plan", "2.1 Budget", "2.1.1 Costs"], Entries(project, intro));
    }

    [Fact]
    public void A_chapter_added_indented_and_moved_renumbers_the_agenda()
    {
        var intro = Chapter("Intro", 0);
        var plan = Chapter("Plan", 0);
        var project = ProjectOf(PageWith(intro), PageWith(Chapter("Goals", 1)), PageWith(plan));

        // A chapter is added at the end, then indented one level, as the indentation button does.
        var risks = new AgendaIncrementIndentationProcess().Resolve(Chapter("Risks", 0));
        // The Risks page is appended after Plan, so the indented chapter falls under Plan.
        project = project.WithDocument(project.Document.WithPages(project.Document.Pages.Add(PageWith(risks))));
        // Risks is now level 1 after Plan, so it is Plan's first subchapter, 2.1.
        Assert.Equal(["1 Intro", "1.1 Goals", "2 Plan", "2.1 Risks"], Entries(project, intro));

        // The Plan slide is moved to the front.
        var pages = project.Document.Pages;
        // Index 2 is the Plan page, the third of the four pages.
        var planPage = pages[2];
        // RemoveAt then Insert at 0 moves Plan to the front, leaving Intro, Goals and Risks after
        // it in that order.
        project = project.WithDocument(project.Document.WithPages(pages.RemoveAt(2).Insert(0, planPage)));
        // Goals and Risks now both follow Intro, so Risks moves from 2.1 to 2.2 under Intro.
        Assert.Equal(["1 Plan", "2 Intro", "2.1 Goals", "2.2 Risks"], Entries(project, intro));
        // The first chapter returned lies on page index 0, Plan's new page, although the query was
        // anchored at Intro.
        Assert.Equal(0, AgendaProjectInspector.GetAllChapters(project, intro.Key).First().Location.Index);
    }

    [Fact]
    public void Indentation_stops_at_the_deepest_level()
    {
        var chapter = Chapter("Details", 2);

        // Increasing past level 2 returns the very same instance, unchanged.
        Assert.Same(chapter, new AgendaIncrementIndentationProcess().Resolve(chapter));
        // Decreasing from the deepest level still works and gives level 1.
        Assert.Equal(new ChapterLevel(1), new AgendaDecrementIndentationProcess().Resolve(chapter).Data.ChapterLevel);
    }

    [Fact]
    public void A_master_section_starts_a_new_agenda_numbered_from_one()
    {
        var intro = Chapter("Intro", 0);
        var annex = Chapter("Annex", 0);
        // The Annex page carries a master section key, so numbering restarts there and the pages
        // before it form the first agenda.
        var secondAgenda = PageWith(annex).WithAgendaMasterSection(ResourceItemKey.Create(Guid.NewGuid()));
        var project = ProjectOf(PageWith(intro), PageWith(Chapter("Goals", 1)), secondAgenda, PageWith(Chapter("Sources", 1)));

        // Each anchor sees only its own agenda; Sources, after Annex, belongs to the second one.
        Assert.Equal(["1 Intro", "1.1 Goals"], Entries(project, intro));
        Assert.Equal(["1 Annex", "1.1 Sources"], Entries(project, annex));
        // A chapter of no page in the project has no agenda.
        Assert.Empty(Entries(project, Chapter("Elsewhere", 0)));
    }

    [Fact]
    public void The_active_filter_keeps_the_current_chapter_and_the_inactive_filter_the_others()
    {
        var intro = Chapter("Intro", 0);
        var goals = Chapter("Goals", 1);
        var project = ProjectOf(PageWith(intro), PageWith(goals), PageWith(Chapter("Plan", 0)));
        // Goals is the current chapter the filters are judged against.
        var current = AgendaStructureChapterKey.CreateFrom(goals.Key);

        string[] Titles(AgendaFilterActiveState state) => AgendaProjectInspector
            .GetChapters(project, current, [], state, AgendaFilterVisibilityState.Visible)
            .Select(result => result.Data.Title.ToPlainText()).ToArray();

        // Active keeps only the current chapter, Inactive every other one in page order, and None
        // gives nothing.
        Assert.Equal(["Goals"], Titles(AgendaFilterActiveState.Active));
        Assert.Equal(["Intro", "Plan"], Titles(AgendaFilterActiveState.Inactive));
        Assert.Empty(Titles(AgendaFilterActiveState.None));
    }

    [Fact]
    public void Filling_one_chapter_keeps_the_fill_set_for_its_whole_level()
    {
        // The target covers every chapter at level 1.
        var level = new AgendaChapterLevelCustomizationTarget(new ChapterLevel(1));
        var master = AgendaMasterResource.Create(ResourceItemKey.CreateUnique(), new VerticalListAgendaDesign());

        // The level is filled blue, then one chapter red, as the fill colour command pushes them.
        master = new SetStaticFillColorProcess(ColorPointer.FromColor(Color.FromRgb(0, 60, 120)), level).Resolve(master);
        // The second fill targets one chapter by a key of no page here; pushing it must not remove
        // the fill set for the whole level.
        master = new SetStaticFillColorProcess(ColorPointer.FromColor(Color.FromRgb(200, 0, 0)),
            AgendaChapterCustomizationTarget.Chapter(AgendaStructureChapterKey.CreateFrom(PageObjectKey.CreateUnique()))).Resolve(master);

        // The level's customisation is still present after the chapter's fill was pushed.
        Assert.Contains(master.Style.Background.Customizations, x => x.Target.Equals(level));
    }
}
