/*
 * Collects the selected native shapes and selected page objects, then shows a key-shape picker
 * over every candidate; the gap-and-size change runs only after a key shape is picked. The picked
 * key shape and both selections go into a history command, which the session's history command
 * processor executes.
 */
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.UiOperations;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands
{
    /// <summary>
    /// Carries the inputs for the handler; the constructor is internal and throws
    /// ArgumentNullException, naming the argument, when any of the three is null.
    /// </summary>
    public class ChangeVerticalGapAndSizeCommand : ISelectionProviderCommand
    {
        internal ChangeVerticalGapAndSizeCommand(
            IUIManager uiManager,
            IDocumentWindow documentWindow,
            Window window
        )
        {
            this.UiManager = uiManager ?? throw new ArgumentNullException("uiManager");
            this.DocumentWindow = documentWindow ?? throw new ArgumentNullException("documentWindow");
            this.Window = window ?? throw new ArgumentNullException("window");
        }

        public IDocumentWindow DocumentWindow { get; }
        public IUIManager UiManager { get; }
        public Window Window { get; }
    }

    public class ChangeVerticalGapAndSizeCommandHandler
        : ICommandHandler<ChangeVerticalGapAndSizeCommand>
    {
        /// <summary>
        /// Builds the history command with a new handler and runs it through the processor passed
        /// in, so the change goes through the history command path rather than editing shapes here.
        /// </summary>
        void Execute(ImmutableArray<IObject> shapes, ImmutableArray<IPageObject> gruntObjects, IPositionShape keyShape, IHistoryCommandProcessor historyCommandProcessor)
        {
            var command = new ChangeVerticalGapAndSizeHistoryCommand(shapes, gruntObjects, keyShape);
            var handler = new ChangeVerticalGapAndSizeHistoryCommandHandler();
            historyCommandProcessor.Execute(handler, command);
        }

        public void Execute(ChangeVerticalGapAndSizeCommand command)
        {
            var doc = command.DocumentWindow;
            var pipeline = command.UiManager.SelectionPipeline;
            var window = command.Window;
            var uiManager = command.UiManager;
            var slide = doc.ActiveSlide;
            // Synchronization happens before the selection is read, so the shapes compared and
            // wrapped below come from the synchronized slide.
            slide.SynchronizeShapes();
            foreach (var shape in slide.Shapes)
                shape.ForceSynchronize();
            ImmutableArray<IObject> selectedShapes;
            // Only multiple- or single-shape selections contribute shapes; any other selection
            // kind yields an empty array, and the command still goes on with page objects alone.
            if (doc.Selection is IMultipleShapesSelection multipleSelection)
            {
                selectedShapes = multipleSelection.Shapes;
            }
            else if (doc.Selection is ISingleShapeSelection singleSelection)
            {
                selectedShapes = ImmutableArray.Create(singleSelection.Shape);
            }
            else
            {
                selectedShapes = ImmutableArray<IObject>.Empty;
            }
            // Keys go into a set, so duplicates collapse; the selected objects keep page order,
            // e.g. keys {C, A} over page objects [A, B, C] give [A, C], and keys not found on the
            // active page are dropped.
            var selectedPageObjectKeys = pipeline.LastResult.PageObjectSelections.Select(x => x.PageObjectKey).ToImmutableHashSet();
            var allObjects = window.ActivePage.Objects.ToImmutableArray();
            var selectedPageObjects = allObjects.Where(x => selectedPageObjectKeys.Contains(x.Key)).ToImmutableArray();
            // The lambda captures both selections now but reads the history command processor only
            // when the picker invokes it.
            var action = new Action<IPositionShape>(keyShape => Execute(selectedShapes, selectedPageObjects, keyShape, command.UiManager.Session.HistoryCommandProcessor));
            // Candidates are every page object plus the slide shapes whose GRUNT-PAGEOBJECT tag is
            // null or empty, each wrapped with a flag saying whether it is selected; Union drops
            // items equal under the default comparer.
            var distributableObjects = System.Linq.Enumerable.Union<IPositionShape>(
                allObjects.Select(x => new GruntShape(x, selectedPageObjectKeys.Contains(x.Key))),
                doc.ActiveSlide.Shapes
                    .Where(x => string.IsNullOrEmpty(x.Tags.GetValueByName("GRUNT-PAGEOBJECT")))
                    .Select(x => new PPShape(x, selectedShapes.Contains(x)))
            );

            // Execute returns once the picker operation is handed to the UI manager; the history
            // command runs later, when the picker calls the action.
            uiManager.Execute(new SelectKeyshapeUIOperation(distributableObjects, action));
        }
    }
}
