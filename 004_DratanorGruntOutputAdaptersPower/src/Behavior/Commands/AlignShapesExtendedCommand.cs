/*
 * Collects the current PowerPoint shape selection and the selected grunt page objects, turns both
 * kinds into position shapes, and starts a key-shape UI operation with a callback. When the
 * callback is given a key shape, it runs an alignment of the selected shapes and page objects
 * against that shape through the session's history command processor. The command only carries its
 * collaborators and the alignment, and the handler does all the work.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;
using System;
using System.Linq;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.UiOperations;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;
using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands
{
    public class AlignShapesExtendedCommand : ISelectionProviderCommand
    {
        /// <summary>
        /// Each reference argument is null-checked here; the alignment is stored as given and
        /// passed through to the history command.
        /// </summary>
        internal AlignShapesExtendedCommand(IUIManager uiManager, IDocumentWindow documentWindow, Window window, Alignment alignment)
        {
            this.UiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
            this.DocumentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
            this.Window = window ?? throw new ArgumentNullException(nameof(window));
            this.Alignment = alignment;
        }

        public Alignment Alignment { get; }

        public IDocumentWindow DocumentWindow { get; }

        public IUIManager UiManager { get; }

        public Window Window { get; }
    }

    public class AlignShapesExtendedCommandHandler : ICommandHandler<AlignShapesExtendedCommand>
    {
        private void Execute(ImmutableArray<IObject> shapes, ImmutableArray<IPageObject> gruntObjects, IPositionShape keyShape, Alignment alignment, IHistoryCommandProcessor historyCommandProcessor)
        {
            var command = new AlignShapesAndGruntObjectsHistoryCommand(shapes, gruntObjects, keyShape, alignment);
            var handler = new AlignShapesAndGruntObjectsHistoryCommandHandler();
            historyCommandProcessor.Execute(handler, command);
        }

        public void Execute(AlignShapesExtendedCommand command)
        {
            var doc = command.DocumentWindow;
            var uiManager = command.UiManager.SelectionPipeline;
            var window = command.Window;
            var alignment = command.Alignment;
            var isu = command.UiManager;

            var slide = doc.ActiveSlide;
            // The slide and each of its shapes are synchronized before any selection or position
            // below is read.
            slide.SynchronizeShapes();

            foreach (var shape in slide.Shapes)
            {
                shape.ForceSynchronize();
            }

            ImmutableArray<IObject> selectedShapes;
            // A multi-shape selection is used as is and a single shape becomes a one-element
            // array. Any other selection gives an empty array, so an alignment can still run with
            // only page objects selected.
            if (doc.Selection is IMultipleShapesSelection multiselection)
            {
                selectedShapes = multiselection.Shapes;
            }
            else if (doc.Selection is ISingleShapeSelection singleselection)
            {
                selectedShapes = ImmutableArray.Create(singleselection.Shape);
            }
            else
            {
                selectedShapes = ImmutableArray<IObject>.Empty;
            }

            // The keys go into a hash set because they are probed once for each page object here
            // and again for each candidate below.
            var selectedPageObjectKeys = uiManager.LastResult.PageObjectSelections.Select(x => x.PageObjectKey).ToImmutableHashSet();
            var gruntObjects = window.ActivePage.Objects.ToImmutableArray();
            var selectedPageObjects = gruntObjects.Where(x => selectedPageObjectKeys.Contains(x.Key)).ToImmutableArray();

            var callback =
                new Action<IPositionShape>(keyShape =>
                {
                    // The callback uses the selections captured now, not any selection that exists
                    // when it runs.
                    Execute(selectedShapes, selectedPageObjects, keyShape, alignment, command.UiManager.Session.HistoryCommandProcessor);
                });

            // Each page object becomes a GruntShape flagged by whether its key was selected. Slide
            // shapes with a non-empty GRUNT-PAGEOBJECT tag are skipped, and the rest become
            // PPShape candidates flagged by whether they are in the PowerPoint selection.
            var allShapes =
                gruntObjects.
                    Select(x => new GruntShape(x, selectedPageObjectKeys.Contains(x.Key)) as IPositionShape).
                    Union(doc.ActiveSlide.Shapes.Where(
                        x => string.IsNullOrEmpty(x.Tags.GetValueByName("GRUNT-PAGEOBJECT"))).
                        Select(x => new PPShape(x, selectedShapes.Contains(x)) as IPositionShape));

            isu.Execute(new SelectKeyshapeUIOperation(allShapes, callback));
        }
    }
}
