/*
 * Keeps a project pipeline and a presentation in step in both directions. When slides are
 * inserted, removed or reordered in the presentation, the binder builds a new project from the
 * current one and pushes it to the pipeline. Going the other way, the binder is registered as a
 * background result handler: HandleBegin stores each result's project, saves its modifier presets
 * to the presentation tags and starts one task per page binder, and HandleEnd hands each page
 * result back to its binder. Slides added through InsertNewSlideFromGrunt are tagged and their
 * keys remembered, so the presentation's insert event for them doesn't create a second binder.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Logging;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.PowerPoint.Augmentation.EventArguments;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
	public sealed class ProjectBinder : IProjectBinder, IDisposable, IResultBackgroundHandler<GatedProjectResult, ProjectBinder.ProjectHandleData>
	{
		private readonly IBinderResolver _binderResolver;
		private readonly IPageBinderFactory _pageBinderFactory;
		private readonly BinderCollection<PageBinder> _pageBinders;
		private readonly IPresentation _presentation;
		private readonly IPresentationWriteBuffer _presentationWriteBuffer;
		private readonly IGatedProjectPipeline _projectPipeline;
		private readonly IDisposable _subscriptions;
		private readonly IProjectTagSynchronizer _tagSynchronizer;
		private readonly ITopLevelExceptionHandler _topLevelExceptionHandler;

		/// <summary>
		/// Keys of slides created by InsertNewSlideFromGrunt whose insert event has not arrived
		/// yet; each key is taken out on its first matching insert.
		/// </summary>
		private readonly HashSet<PageKey> _handledPageKeys = new HashSet<PageKey>();
		/// <summary>
		/// Lets Dispose run its teardown only once.
		/// </summary>
		private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
		/// <summary>
		/// Starts as the pipeline's last input and is replaced in HandleBegin; the slide-edit
		/// handlers build their new projects from it.
		/// </summary>
		private Project _project;

		private ProjectBinder(IGatedProjectPipeline projectPipeline, IPresentation presentation, IProjectTagSynchronizer tagSynchronizer, ITopLevelExceptionHandler topLevelExceptionHandler, IPageBinderFactory pageBinderFactory, IPresentationWriteBuffer presentationWriteBuffer)
		{
			_projectPipeline = projectPipeline;
			_presentation = presentation;
			_tagSynchronizer = tagSynchronizer;
			_topLevelExceptionHandler = topLevelExceptionHandler;
			_pageBinderFactory = pageBinderFactory;
			_presentationWriteBuffer = presentationWriteBuffer;
			_project = _projectPipeline.LastInput;
			_binderResolver = new BinderResolver(this);
			_pageBinders = new BinderCollection<PageBinder>();

			// Registers this binder so the pipeline calls HandleBegin and HandleEnd for its
			// results.
			_projectPipeline.Subscribe(this);

			_subscriptions = StableCompositeDisposable.Create(
				_presentation.Saving.From().Subscribe(PresentationOnBeforeSave),
				_presentation.SlideMasters.Inserted.From().Subscribe(PresentationOnSlideMasterInserted),
				_presentation.SlideMasters.Removed.From().Subscribe(PresentationOnSlideMasterRemoved),
				_presentation.Slides.Inserted.From().Subscribe(PresentationOnSlideInserted),
				_presentation.Slides.Removed.From().Subscribe(PresentationOnSlidesRemoved),
				_presentation.Slides.OrderChanged.From().Subscribe(PresentationOnSlidesOrderChanged)
			);
		}

		IEnumerable<IPageBinder> IProjectBinder.PageBinders => _pageBinders;

		public IBinderResolver BinderResolver => _binderResolver;
		internal BinderCollection<PageBinder> PageBinders => _pageBinders;
		public IPresentation Presentation => _presentation;
		public Project Project => _project;

		public static ProjectBinder Create(IGatedProjectPipeline projectPipeline, IPresentation presentation, ITagSynchronizerFactory tagSynchronizerFactory, IEnumerable<PageBinder> pageBinders, ITopLevelExceptionHandler topLevelExceptionHandler, IPageBinderFactory pageBinderFactory, Version currentVersion, IPresentationWriteBuffer presentationWriteBuffer)
		{
			var loader = new ProjectTagSynchronizer(tagSynchronizerFactory.Create(presentation.Tags), currentVersion);
			// Any failure while loading or pushing presets is swallowed, so a binder is still
			// built around the pipeline's current project.
			try
			{
				var modifierPresets = loader.Load();
				// The loaded presets are pushed before the binder subscribes to the pipeline.
				projectPipeline.Push(projectPipeline.LastInput.WithModifierPresets(modifierPresets));
			}
			catch
			{
				// Ignored.
			}

			var result = new ProjectBinder(projectPipeline, presentation, loader, topLevelExceptionHandler, pageBinderFactory, presentationWriteBuffer);
			foreach (var pageBinder in pageBinders)
				result.Track(pageBinder);

			return result;
		}

		private void CreatePageBinder(ISlide slide, PageKey pageKey)
		{
			// The pipeline stays suspended while the binder is created and tracked, and the token
			// is released when the method returns.
			using var _ = _projectPipeline.Suspend();
			var pageBinder = _pageBinderFactory.CreatePageBinder(slide, pageKey, _projectPipeline, _presentationWriteBuffer);
			Track(pageBinder);
		}

		private void InsertNewSlideFromPowerPoint(ISlide slide)
		{
			var taggedKey = _pageBinderFactory.GetTaggedKey(slide);
			// Remove both checks and consumes the key, so only the first insert carrying a
			// remembered tag is skipped; a later slide with the same tag goes through
			// CreatePageKey.
			if (taggedKey.HasValue && _handledPageKeys.Remove(taggedKey.Value))
			{
				// It was created from InsertNewSlideFromGrunt.
				return;
			}

			var pageKey = _pageBinderFactory.CreatePageKey(slide, taggedKey, _projectPipeline);
			CreatePageBinder(slide, pageKey);

			// The new page's position in the document is fixed by re-sorting all pages by slide
			// index.
			SlideOrderChangedFromPowerPoint();
		}

		private void InsertNewSlideMasterFromPowerPoint(ISlideMaster slideMaster)
		{
		}

		private void LogPageNotFound(ISlide slide, ImmutableArray<ISlide> slides)
		{
			try
			{
				var msg = new StringBuilder();
				msg.AppendLine($"SlideId: {slide.Id}");
				msg.AppendLine(string.Join(",", _pageBinders.Select(x => x.Slide.Id)));
				msg.AppendLine("This was the original remove list, but some might be removed:");
				msg.AppendLine(string.Join(",", slides.Select(x => x.Id)));
				Logger.Log("Failed to find PageBinder to remove", msg.ToString());
			}
			catch (Exception e)
			{
				Logger.Log(e);
			}
		}

		private void PresentationOnSlideInserted(DataEventArgs<ImmutableArray<ISlide>> args)
		{
			foreach (var slide in args.Value)
				InsertNewSlideFromPowerPoint(slide);
		}

		private void PresentationOnSlideMasterInserted(SlideMasterEventArgs args)
		{
			InsertNewSlideMasterFromPowerPoint(args.SlideMaster);
		}

		private void PresentationOnSlideMasterRemoved(SlideMasterEventArgs args)
		{
			RemoveSlideMasterFromPowerPoint(args.SlideMaster);
		}

		private void PresentationOnSlidesOrderChanged(EventArgs args)
		{
			SlideOrderChangedFromPowerPoint();
		}

		private void PresentationOnSlidesRemoved(DataEventArgs<ImmutableArray<ISlide>> args)
		{
			RemoveSlidesFromPowerPoint(args.Value);
		}

		private void RemoveSlideMasterFromPowerPoint(ISlideMaster slideMaster)
		{
		}

		private void RemoveSlidesFromPowerPoint(ImmutableArray<ISlide> slides)
		{
			// Pages are removed one at a time from a local document, and one project is pushed at
			// the end, even when no binder matched.
			var project = _project;

			var doc = project.Document;

			foreach (var slide in slides)
			{
				// Slides are matched by reference; a slide without a tracked binder is logged and
				// leaves the document unchanged.
				var pageBinder = _pageBinders.MaybeFirst(b => b.Slide == slide);
				if (pageBinder.HasValue)
				{
					Untrack(pageBinder.Value);
					doc = doc.WithPages(doc.Pages.Remove(pageBinder.Value.Page));
				}
				else
				{
					LogPageNotFound(slide, slides);
				}
			}

			project = project.WithDocument(doc);
			_projectPipeline.Push(project);
		}

		private void SlideOrderChangedFromPowerPoint()
		{
			var project = _project;
			var doc = project.Document;

			// For example, binders on slides with indexes 3, 1 and 2 produce pages in the order of
			// the slides at 1, 2 and 3.
			var pages = _pageBinders
				.Select(x => (index: x.Slide.Index, page: x.Page))
				.OrderBy(x => x.index)
				.Select(x => x.page)
				.ToImmutableArray();

			// The reordered list can replace the document's pages only if the binders cover
			// exactly as many pages; otherwise nothing is pushed and the mismatch is logged.
			if (pages.Length == doc.Pages.Length)
			{
				var projectDoc = doc.WithPages(pages).Pipe(project.WithDocument);
				_projectPipeline.Push(projectDoc);
			}
			else
			{
				Logger.Log(new InvalidOperationException(
					$"Could not order pages due to a count mismatch. Original = {doc.Pages.Length}, Ordered = {pages.Length}"));
			}
		}

		private void Track(PageBinder binder)
		{
			_pageBinders.Add(binder);
		}

		private void Untrack(PageBinder binder)
		{
			// The binder is disposed before it is dropped from the collection.
			binder.Dispose();
			_pageBinders.Remove(binder);
		}

		private void PresentationOnBeforeSave(EventArgs obj)
		{
		}

		#region IDisposable

		public void Dispose()
		{
			if (_isDisposed.CompareExchangeTo(true))
				return;

			// Unsubscribing comes first, so no further results reach the page binders being
			// disposed below.
			_projectPipeline.Unsubscribe(this);
			(_projectPipeline as IDisposable)?.Dispose();

			_subscriptions.Dispose();

			_presentationWriteBuffer.Dispose();

			// Page binders are disposed but stay in the collection.
			foreach (var x in _pageBinders)
				x.Dispose();
		}

		#endregion
		
		public Task<ProjectHandleData> HandleBegin(GatedProjectResult result)
		{
            _project = result.Result.Project;

            // Save parameters.
            try
            {
                // A failed save is only logged and doesn't stop the page handling.
                _tagSynchronizer.Save(_project.ModifierPresets);
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }

            var handleTasks = new List<Task<(PageKey pageKey, PageBinder.HandleTaskResult result)>>();
            foreach (var x in _pageBinders)
            {
                var pageKey = x.Page.Key;
                // Pages missing from the result get no task and therefore no dictionary entry, so
                // HandleEnd later skips their binders.
                if (result.Result.Document.TryGetPage(pageKey, out var pageResult))
                {
                    var pageHandleTask = x.HandleBegin(pageResult, result.Source)
                        .ContinueWith(x => (pageKey, x.Result));
                    handleTasks.Add(pageHandleTask);
                }
            }

            return Task.WhenAll(handleTasks).ContinueWith(tasks => new ProjectHandleData(
                tasks.Result.ToImmutableDictionary(x => x.pageKey, x => x.result)));
		}

		public void HandleEnd(GatedProjectResult result, ProjectHandleData data)
		{
			var pageResults = data.PageResults;

			foreach (var x in _pageBinders)
			{
				// Only binders whose key got a result in HandleBegin are called; binders added
				// since then are skipped unless their key matches.
				if (pageResults.TryGetValue(x.Page.Key, out var pageResult))
					x.HandleEnd(pageResult, result.Source);
			}
		}

		/// <summary>
		/// Inserts a new slide, tags it with the page key and let the binder know to wait before binding.
		/// </summary>
		/// <param name="slide">Slide to insert the PageBinder for</param>
		/// <param name="pageKey">Tag for the slide</param>
		public void InsertNewSlideFromGrunt(ISlide slide, PageKey pageKey)
		{
			// The tag lets InsertNewSlideFromPowerPoint read the key back from the slide and match
			// it against _handledPageKeys.
			slide.Tags.Add("GRUNT-PAGE", pageKey.ToSerializedString());
			_handledPageKeys.Add(pageKey);
			CreatePageBinder(slide, pageKey);
		}

		/// <summary>
		/// Carries the page results from HandleBegin to HandleEnd, keyed by page key.
		/// </summary>
		public record ProjectHandleData(
			ImmutableDictionary<PageKey, PageBinder.HandleTaskResult> PageResults);
	}
}
