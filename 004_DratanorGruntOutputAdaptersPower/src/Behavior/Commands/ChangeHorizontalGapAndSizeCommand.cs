/*
 * Gathers the selected PowerPoint shapes and the selected grunt page objects, then starts a
 * key-shape UI operation over every candidate shape. When the callback receives a key shape, it
 * runs a horizontal gap-and-size change for the selection relative to that shape as a history
 * command on the session's processor. The command class only holds the UI manager, document window
 * and window; the handler reads the selection state from them.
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
    public class ChangeHorizontalGapAndSizeCommand : ISelectionProviderCommand
    {
        internal ChangeHorizontalGapAndSizeCommand(IUIManager uiManager, IDocumentWindow documentWindow, Window window)
        {
            // Each argument is null-checked and throws ArgumentNullException when missing.
            this.UiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
            this.DocumentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
            this.Window = window ?? throw new ArgumentNullException(nameof(window));
        }

        public IDocumentWindow DocumentWindow { get; }

        public IUIManager UiManager { get; }

        public Window Window { get; }
    }

    public class ChangeHorizontalGapAndSizeCommandHandler : ICommandHandler<ChangeHorizontalGapAndSizeCommand>
    {
        /// <summary>
        /// Wraps the change in a history command and runs it with a fresh handler through the
        /// processor it is given.
        /// </summary>
        private void Execute(ImmutableArray<IObject> shapes, ImmutableArray<IPageObject> gruntObjects, IPositionShape keyShape, IHistoryCommandProcessor historyCommandProcessor)
        {
            var command = new ChangeHorizontalGapAndSizeHistoryCommand(shapes, gruntObjects, keyShape);
            var handler = new ChangeHorizontalGapAndSizeHistoryCommandHandler();
            historyCommandProcessor.Execute(handler, command);
        }

        public void Execute(ChangeHorizontalGapAndSizeCommand command)
        {
            var doc = command.DocumentWindow;
            var uiManager = command.UiManager.SelectionPipeline;
            var window = command.Window;
            var isu = command.UiManager;

            var slide = doc.ActiveSlide;
            // The slide and each of its shapes are synchronized before the selection and positions
            // are read.
            slide.SynchronizeShapes();

            foreach (var shape in slide.Shapes)
            {
                shape.ForceSynchronize();
            }

            ImmutableArray<IObject> selectedShapes;
            // A multi-shape selection is used directly and a single shape becomes a one-element
            // array. Anything else gives an empty array, so only page objects may take part.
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

            var selectedPageObjectKeys = uiManager.LastResult.PageObjectSelections.Select(x => x.PageObjectKey).ToImmutableHashSet();
            // OfType keeps only IPageObject entries from the page, and those same entries feed
            // both the selected subset and the candidate list.
            var gruntObjects = window.ActivePage.Objects.OfType<IPageObject>().ToImmutableArray();
            var selectedPageObjects = gruntObjects.Where(x => selectedPageObjectKeys.Contains(x.Key)).ToImmutableArray();

            var callback =
                new Action<IPositionShape>(keyShape =>
                {
                    // The selections used here are the ones captured when the command was
                    // executed.
                    Execute(selectedShapes, selectedPageObjects, keyShape, command.UiManager.Session.HistoryCommandProcessor);
                });

            // Page objects become GruntShape candidates flagged by key selection. Slide shapes
            // with a non-empty GRUNT-PAGEOBJECT tag are dropped, and the remaining shapes become
            // PPShape candidates flagged by PowerPoint selection.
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
