/*
 * Duplicates the objects listed in a command's input, which can mix two kinds of bounds entries:
 * native slide shapes and page objects of the document model. Execute opens a history step and
 * clears the page-object selection. It then copies the native shapes through the active slide's
 * shape range and moves each copy to the bounds given for its source. Last, it runs a duplicate
 * process that gives each page object a fresh key and a custom position. The native copies are
 * selected through the shape range, and the new page objects through a selection process.
 */
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Library.Geometry;
using Dratanor.Logging;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.UI.Controls;
using Dratanor.PowerPoint.Augmentation;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
	[TrackMetric("daa0a536-2797-4e44-8ac1-54539bdd36d2")]
	[VisualizeProgress]
	public sealed class DuplicateSlideObjectsCommandHandler : ICommandHandler<DuplicateSlideObjectsCommand, ICommandContext>
	{
		public DuplicateSlideObjectsCommandHandler(IUniqueCloner<IPageObject> pageObjectUniqueCloner, IUniqueKeyGenerator<PageObjectKey> pageObjectKeyGenerator, IUniqueKeyGenerator<DataServiceKey> dataServiceKeyGenerator, IResultInspector resultInspector, IPageObjectPositioning pageObjectPositioning, IDocumentWindow documentWindow)
		{
			_pageObjectUniqueCloner = pageObjectUniqueCloner;
			_pageObjectKeygenerator = pageObjectKeyGenerator;
			_dataServiceKeyGenerator = dataServiceKeyGenerator;
			_resultInspector = resultInspector;
			_pageObjectPositioning = pageObjectPositioning;
			_documentWindow = documentWindow;
		}

		private void DeselectGruntObjects(ICommandContext ctx)
			=> ctx.Run(new DeselectAllPageObjectsProcess());

		private void DuplicateGruntObjects(DuplicateSlideObjectsCommand command, ICommandContext ctx)
		{
			ImmutableArray<PageObjectBoundsRepresentation> boundsToDuplicate = command.Input.OfType<PageObjectBoundsRepresentation>().ToImmutableArray();
			if (boundsToDuplicate.Length == 0)
				return;

			_ = _resultInspector.FindPageObjectResults<IPageObjectResult>().Select(x => x.PageObject.Key).ToImmutableHashSet();
			// Each source key maps to a newly generated key and a custom position built from its
			// bounds. ToImmutableDictionary throws an ArgumentException if two input entries share
			// a PageObjectKey.
			ImmutableDictionary<PageObjectKey, NewPageObject> newPageObjectKeys = boundsToDuplicate.ToImmutableDictionary(x => x.PageObjectKey, x => new NewPageObject(_pageObjectKeygenerator.GetNext(), CustomPositionDefinition.Create(x.Bounds)));

			var duplicateProcess = new DuplicatePageObjectsProcess(newPageObjectKeys, _pageObjectUniqueCloner, _dataServiceKeyGenerator, _pageObjectPositioning);
			ctx.Run(duplicateProcess);

			// Each new key is looked up after the process has run; keys with no result found are
			// dropped by ExceptNulls rather than selected.
			ImmutableList<IPageObjectSelection> objectsToSelect = newPageObjectKeys.Values!.Select(x => _resultInspector.FindPageObjectResult(x.NewPageObjectKey)).ExceptNulls().Select(x => PageObjectSelectionFactory.Create(x.PageObject)).ToImmutableList();
			ctx.Run(new SelectPageObjectsProcess(objectsToSelect));
		}

		private void DuplicateNativeShapes(DuplicateSlideObjectsCommand command, IDocumentWindow documentWindow)
		{
			ImmutableArray<NativeBoundsRepresentation> nativeBoundsToDuplicate = command.Input.OfType<NativeBoundsRepresentation>().ToImmutableArray();
			if (nativeBoundsToDuplicate.Length == 0)
				return;

			ISlide slide = documentWindow.ActiveSlide;
			// Without an active slide the failure is logged, not thrown, and page-object
			// duplication still runs afterwards.
			if (slide is null)
			{
				Logger.Log(new InvalidOperationException("Tried to duplicate shapes without an active slide"));
				return;
			}

			// Sorting by z-order fixes one sequence that is used twice: it builds the range to
			// duplicate, and it supplies the bounds that the loop below matches by index.
			ImmutableArray<NativeBoundsRepresentation> ordered = nativeBoundsToDuplicate.OrderBy(i => i.Object.ZOrderPosition).ToImmutableArray();
			ImmutableArray<IObject> selection = ordered.Select(i => i.Object).ToImmutableArray();
			using IShapeRange shapeRange = slide.Shapes.Range(selection);
			using IShapeRange duplicateRange = shapeRange.Duplicate();
			// Copy i takes the left and top of ordered[i]'s bounds; only the position is set, so
			// its size stays as Duplicate produced it.
			for (int i = 0; i < duplicateRange.Count; i++)
			{
				IObject duplicate = duplicateRange[i];
				Rectangle bounds = ordered[i].Bounds;
				duplicate.SetPosition((float)bounds.Left, (float)bounds.Top);
			}

			duplicateRange.Select();
		}

		#region ICommandHandler Members

		public void Execute(DuplicateSlideObjectsCommand command, ICommandContext ctx)
		{
			// Empty input returns before a history step is opened or the selection is cleared.
			if (command.Input.Length == 0)
				return;

			ctx.EnsureHistoryStep();

			// Page-object selection is cleared before either duplication, so the selection process
			// at the end starts with no page objects selected.
			DeselectGruntObjects(ctx);
			DuplicateNativeShapes(command, _documentWindow);
			DuplicateGruntObjects(command, ctx);
		}

		#endregion

		#region Fields

		private readonly IUniqueKeyGenerator<DataServiceKey> _dataServiceKeyGenerator;
		private readonly IDocumentWindow _documentWindow;
		private readonly IUniqueKeyGenerator<PageObjectKey> _pageObjectKeygenerator;
		private readonly IPageObjectPositioning _pageObjectPositioning;
		private readonly IUniqueCloner<IPageObject> _pageObjectUniqueCloner;
		private readonly IResultInspector _resultInspector;

		#endregion
	}
}
