/*
 * Adds an agenda chapter or table-of-content slide to the open presentation as one command.
 * Execute reads the pipeline's latest pages and the active slide. GetSlideInfo then picks either
 * an existing slide holding an agenda chapter to copy or a position for a fresh slide, along with
 * the page object to place. The copy path duplicates that slide, moves the copy and dictates the
 * new object onto it using the source chapter's key and position. The fresh path adds a slide with
 * a chosen layout, binds it under a new page key and places the object with a styled agenda master
 * resource.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.DataServices;
using Dratanor.Data.Localization;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Utilities;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;

public sealed class InsertAgendaChapterCommandHandler : ICommandHandler<InsertAgendaChapterCommand, ICommandContext>
{
    private readonly IProjectBinder _binder;
    private readonly ICustomLayoutFinder _customLayoutFinder;
    private readonly IDocumentWindow _documentWindow;
    private readonly IUniqueKeyGenerator<PageKey> _pageKeyGenerator;
    /// <summary>
    /// Every created page object draws a fresh key from this generator, though the copy path
    /// overwrites that key with the source chapter's key.
    /// </summary>
    private readonly IUniqueKeyGenerator<PageObjectKey> _pageObjectKeyGenerator;
    private readonly IAgendaPreferenceConfiguration _preferences;
    private readonly IProjectPipeline _projectPipeline;
    private readonly IRuntimeConfiguration _runtimeConfiguration;

    public InsertAgendaChapterCommandHandler(
        IProjectPipeline projectPipeline,
        IDocumentWindow documentWindow,
        IProjectBinder binder,
        ICustomLayoutFinder customLayoutFinder,
        IUniqueKeyGenerator<PageObjectKey> pageObjectKeyGenerator,
        IUniqueKeyGenerator<PageKey> pageKeyGenerator,
        IRuntimeConfiguration runtimeConfiguration,
        IAgendaPreferenceConfiguration preferences)
    {
        _projectPipeline = projectPipeline;
        _documentWindow = documentWindow;
        _binder = binder;
        _customLayoutFinder = customLayoutFinder;
        _pageObjectKeyGenerator = pageObjectKeyGenerator;
        _pageKeyGenerator = pageKeyGenerator;
        _runtimeConfiguration = runtimeConfiguration;
        _preferences = preferences;
    }

    /// <summary>
    /// Returns the resource unchanged unless a font size preference is set. Otherwise it pushes a
    /// customization setting that size for text in all cells onto the style's font-size stack, and
    /// rebuilds the style through its text-style interface.
    /// </summary>
    private AgendaMasterResource ApplyStylePreferences(AgendaMasterResource masterResource)
    {
        if (_preferences.AgendaFontSize is not null)
        {
            StaticCustomizationStack<IFontSizeValue> fontSizeCustomizations = masterResource.Style.FontSize
                .Push(StaticCustomization.Create<IFontSizeValue>(
                    new TextInAllCellsCustomizationTarget(),
                    new ActualFontSizeValue(_preferences.AgendaFontSize.Value)
                ));

            var newStyle = (IStaticAgendaObjectStyle)((ITextStaticStyle)masterResource.Style)
                .WithFontSize(fontSizeCustomizations);

            masterResource = masterResource.WithStaticStyle(newStyle);
        }

        return masterResource;
    }

    private AgendaChapterObject CreateAgendaChapterObject(ChapterLevel chapterLevel)
    {
        // Chapter data is built for the requested level with only the title column, and the object
        // takes a fresh key and the runtime's default culture.
        AgendaChapterData chapterData = AgendaDataFactory.Create(chapterLevel, AgendaDataFactory.Columns.Title);

        PageObjectKey key = _pageObjectKeyGenerator.GetNext();
        var defaultLocalization = LocalizationInfo.FromCulture(_runtimeConfiguration.DefaultCulture);

        return AgendaChapterObject.Create(key, chapterLevel, defaultLocalization)
            .WithData(chapterData);
    }

    private IAgendaPageObject CreatePageObject(bool tableOfContent, ChapterLevel chapterLevel)
    {
        if (tableOfContent)
        {
            return CreateTOCObject();
        }

        return CreateAgendaChapterObject(chapterLevel);
    }

    private AgendaTableOfContentObject CreateTOCObject()
    {
        PageObjectKey key = _pageObjectKeyGenerator.GetNext();
        LocalizationInfo localization = LocalizationInfo.FromCulture(_runtimeConfiguration.DefaultCulture);
        return AgendaTableOfContentObject.Create(key, localization);
    }

    /// <summary>
    /// Copies the slide at zero-based position slideIndex, so the copy keeps the source slide's
    /// layout and chapter placement. Returns without change if no slide sits there or the copy
    /// yields no slide.
    /// </summary>
    private void DuplicateAgendaSlide(
        ICommandContext ctx,
        int slideIndex,
        Func<ImmutableArray<Page>, int> MoveAction,
        IAgendaPageObject agendaPageObject,
        bool isSelected)
    {
        ISlide slide = _documentWindow.Presentation.Slides.Skip(slideIndex)
            .FirstOrDefault();

        if (slide is null)
        {
            return;
        }

        using ISlideRange duplicateRange = slide.Duplicate();
        // The move target below is computed from pipeline pages read after this synchronization,
        // not from the pages Execute read earlier.
        _documentWindow.Presentation.ForceSynchronize();

        ISlide? duplicatedSlide = duplicateRange.FirstOrDefault();

        if (duplicatedSlide is null)
        {
            return;
        }

        if (MoveAction is not null)
        {
            ImmutableArray<Page> pages = _projectPipeline.LastInput.Document.Pages;
            int targetSlideIndex = MoveAction(pages);
            duplicatedSlide.MoveTo(targetSlideIndex);
        }

        var pageBinder = _binder.BinderResolver.ResolvePageBinder(duplicatedSlide);
        // Expects the copied page to hold an agenda chapter object; the first one found supplies
        // the positioning flag, the position and the key.
        AgendaChapterObject sourceAgendaChapterObject = pageBinder.Page.Objects.OfType<AgendaChapterObject>()
            .First();

        // The new object reuses the source chapter's key, position and positioning flag, so it
        // stands in the copied chapter's spot on that page with the new content and type.
        IPageObject duplicatedPageObject = agendaPageObject.WithIncludePositioning(sourceAgendaChapterObject.IncludePositioning)
            .WithPosition(sourceAgendaChapterObject.Position)
            .WithKey(sourceAgendaChapterObject.Key);
        ctx.Run(new DictatePageObjectProcess(pageBinder.Page.Key, duplicatedPageObject));

        if (isSelected)
        {
            duplicatedSlide.Select();
        }
    }

    /// <summary>
    /// Picks the last page at or before slideIndex that holds an agenda chapter, else the first
    /// such page after it, else null. Example: with chapters on pages 1 and 4, slideIndex 0 or 3
    /// gives 1 and slideIndex 6 gives 4.
    /// </summary>
    private int? GetClosestAgendaChapter(int slideIndex, ImmutableArray<Page> pages)
    {
        IEnumerable<int> chaptersBefore = pages.Select((x, i) => (i, x.Objects))
            .Where(x => x.Objects.Any(a => a is AgendaChapterObject))
            .Where(x => x.i <= slideIndex)
            .Select(x => x.i);

        if (chaptersBefore.Any())
        {
            return chaptersBefore.Last();
        }

        IEnumerable<int> chaptersAfter = pages.Select((x, i) => (i, x.Objects))
            .Where(x => x.Objects.Any(a => a is AgendaChapterObject))
            .Where(x => x.i > slideIndex)
            .Select(x => x.i);

        if (chaptersAfter.Any())
        {
            return chaptersAfter.First();
        }

        return null;
    }

    /// <summary>
    /// Counts agenda chapter objects across pages in order, so a page holding two counts twice.
    /// Returns the index of the page holding the zero-based chapterIndex-th one, or pages.Length if
    /// there are fewer chapters. Example: with chapters on pages 1 and 4, chapterIndex 0 gives 1, 1
    /// gives 4, and 2 gives pages.Length.
    /// </summary>
    private int GetSlideIndex(int chapterIndex, ImmutableArray<Page> pages)
    {
        int currentChapterIndex = -1;

        for (int i = 0; i < pages.Length; i++)
        {
            foreach (IPageObject pageObject in pages[i].Objects)
            {
                if (pageObject is not AgendaChapterObject)
                {
                    continue;
                }

                currentChapterIndex++;

                if (currentChapterIndex == chapterIndex)
                {
                    return i;
                }
            }
        }

        return pages.Length;
    }

    private SlideInfo GetSlideInfo(
        InsertAgendaChapterCommand command,
        ImmutableArray<Page> pages,
        ISlide activeSlide)
    {
        if (command.ChapterIndex is not null)
        {
            // Chapter 0 goes at the first chapter's slide; any other chapter goes right after the
            // slide of the chapter before it. Example: with chapters on pages 1 and 4,
            // ChapterIndex 0 gives slideIndex 1 and newSlideIndex 1, while ChapterIndex 2 gives 4
            // and 5.
            int? slideIndex = command.ChapterIndex == 0
                ? GetSlideIndex(command.ChapterIndex.Value, pages)
                : GetSlideIndex(command.ChapterIndex.Value - 1, pages);

            int newSlideIndex = command.ChapterIndex == 0 ? slideIndex.Value : slideIndex.Value + 1;

            // Without a matching chapter slide there is nothing to copy, so a new slide is built
            // at the end.
            if (slideIndex == pages.Length)
            {
                slideIndex = null;
                newSlideIndex = pages.Length;
            }

            // The copy is moved to the slide of the chapter after the requested one, looked up in
            // the pages at move time, or to pages.Length if there is none.
            return new SlideInfo(slideIndex, newSlideIndex, pgs => GetSlideIndex(command.ChapterIndex.Value + 1, pgs),
                CreatePageObject(command.InsertTableOfContent, command.ChapterLevel));
        }
        else
        {
            // Without a chapter index, the copy source is the chapter slide closest to the active
            // slide. When no chapter exists at all, a fresh slide goes right after the active one.
            int activeSlideIndex = activeSlide.Index;
            int? slideIndex = GetClosestAgendaChapter(activeSlideIndex, pages);

            int newSlideIndex = slideIndex is null ? activeSlideIndex + 1 : slideIndex.Value + 1;

            // On this path the copy is moved to two past the active slide's index, whatever the
            // pages hold.
            return new SlideInfo(slideIndex, newSlideIndex, _ => activeSlideIndex + 2,
                CreatePageObject(command.InsertTableOfContent, command.ChapterLevel));
        }
    }

    /// <summary>
    /// Builds a fresh agenda slide at newSlideIndex. The object is placed with a single
    /// vertical-list agenda master resource carrying the font-size preference.
    /// </summary>
    private void InsertNewAgendaSlide(ICommandContext ctx, InsertAgendaChapterCommand command, int newSlideIndex,
        IAgendaPageObject pageObject)
    {
        PageKey pageKey = _pageKeyGenerator.GetNext();
        ICustomLayout customLayout = SelectCustomLayout(_documentWindow, command);

        ISlide newSlide = _documentWindow.Presentation.Slides.AddSlide(newSlideIndex, customLayout);
        // The slide is bound under pageKey before the place command below targets that same key.
        _binder.InsertNewSlideFromGrunt(newSlide, pageKey);

        AgendaMasterResource masterResource = AgendaMasterResource.Create(
            AgendaStructurResultGenerator.InitialAgendaMasterResourceKey,
            new VerticalListAgendaDesign());

        masterResource = ApplyStylePreferences(masterResource);

        var resources = ImmutableArray.Create<IResourceItem>(masterResource);

        ctx.Execute(new DirectPlacePageObjectCommand(
            pageObject: pageObject,
            dataService: Maybe<IDataService>.Empty,
            resources: resources,
            pageKey: pageKey,
            afterPlacement: Maybe<Action<IPageObject>>.Empty));

        if (command.IsSelected)
        {
            newSlide.Select();
        }
    }

    /// <summary>
    /// Tries the layout hints in order against the first slide master's layouts and returns the
    /// first match.
    /// </summary>
    private ICustomLayout SelectCustomLayout(IDocumentWindow window, InsertAgendaChapterCommand command)
    {
        ICustomLayoutCollection layouts = window.Presentation.SlideMasters.First()
            .CustomLayouts;

        foreach (string hint in command.CustomLayoutHint)
        {
            ICustomLayout layout = _customLayoutFinder.Find(layouts, hint);

            if (layout is not null)
            {
                return layout;
            }
        }

        // fallback to the first layout that is not the title slide
        return layouts.Count <= 1
            ? layouts.First()
            : layouts.Skip(1).First();
    }

    /// <summary>
    /// Does nothing when the pipeline has no pages or no slide is active.
    /// </summary>
    public void Execute(InsertAgendaChapterCommand command, ICommandContext ctx)
    {
        ImmutableArray<Page> oldPages = _projectPipeline.LastInput.Document.Pages;
        ISlide? activeSlide = _documentWindow.ActiveSlide;

        if (!oldPages.Any())
        {
            return;
        }

        if (activeSlide is null)
        {
            return;
        }

        // A history step is ensured and an identity process is run before any slide is touched.
        // The presentation is then synchronized before slide positions are worked out.
        ctx.EnsureHistoryStep();
        ctx.Run(new DoNothingProcess());

        _documentWindow.Presentation.ForceSynchronize();

        SlideInfo info = GetSlideInfo(command, oldPages, activeSlide);

        if (info.SlideIndex.HasValue)
        {
            DuplicateAgendaSlide(ctx, info.SlideIndex.Value, info.MoveAction, info.PageObject, command.IsSelected);
        }
        else
        {
            InsertNewAgendaSlide(ctx, command, info.NewSlideIndex, info.PageObject);
        }
    }

    /// <summary>
    /// A null SlideIndex means there is no slide to copy. NewSlideIndex is read only by the
    /// fresh-slide path, and MoveAction only by the copy path.
    /// </summary>
    private record SlideInfo(
        int? SlideIndex,
        int NewSlideIndex,
        Func<ImmutableArray<Page>, int> MoveAction,
        IAgendaPageObject PageObject);

    /// <summary>
    /// Returns the project unchanged; Execute runs it right after ensuring the history step.
    /// </summary>
    private class DoNothingProcess : IProcess<Project, Project>
    {
        public Project Resolve(Project project) => project;
    }
}
