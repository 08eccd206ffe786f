/*
 * Swaps exactly two selected items, choosing among three history commands by what was selected:
 * two native shapes, two page objects, or one of each. The selection is read from the document
 * window and the selection pipeline's last result after the slide is synchronized. The chosen
 * history command then runs at once through the session's history command processor, with no
 * picker step.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands
{
    public class SwapShapesExtendedCommand : ISelectionProviderCommand
    {
        /// <summary>
        /// Unlike the other extended commands, the constructor is public; all three arguments are
        /// required and a null one throws ArgumentNullException.
        /// </summary>
        public SwapShapesExtendedCommand(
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

    public class SwapShapesExtendedCommandHandler
        : ICommandHandler<SwapShapesExtendedCommand>
    {
        public void Execute(SwapShapesExtendedCommand command)
        {
            var doc = command.DocumentWindow;
            var pipeline = command.UiManager.SelectionPipeline;
            var window = command.Window;
            var historyCommandProcessor = command.UiManager.Session.HistoryCommandProcessor;
            var slide = doc.ActiveSlide;
            // Synchronizing before the selection is read keeps the swapped shapes in step with the
            // slide.
            slide.SynchronizeShapes();
            foreach (var shape in slide.Shapes)
                shape.ForceSynchronize();
            ImmutableArray<IObject> selectedShapes;
            // Selections other than single or multiple shapes give no shapes, leaving page objects
            // as the only possible swap partners.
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
            var selectedPageObjectKeys = pipeline.LastResult.PageObjectSelections.Select(x => x.PageObjectKey).ToImmutableHashSet();
            var allObjects = window.ActivePage.Objects.ToImmutableArray();
            // Selected page objects keep page order and exclude keys not found on the active page,
            // so such a key lowers the count checked next.
            var selectedPageObjects = allObjects.Where(x => selectedPageObjectKeys.Contains(x.Key)).ToImmutableArray();
            // The total must be exactly two: one shape plus one page object passes, while three
            // shapes or an empty selection throws.
            if (selectedShapes.Length + selectedPageObjects.Length != 2)
            {
                throw new InvalidOperationException("Must have exactly two things to swap");
            }
            if (selectedShapes.Length == 2)
            {
                var swapCommand = new SwapShapesHistoryCommand(selectedShapes[0], selectedShapes[1]);
                var handler = new SwapShapesHistoryCommandHandler();
                historyCommandProcessor.Execute(handler, swapCommand);
            }
            else if (selectedPageObjects.Length == 2)
            {
                var swapCommand = new SwapGruntObjectsHistoryCommand(selectedPageObjects[0], selectedPageObjects[1]);
                var handler = new SwapGruntObjectsHistoryCommandHandler();
                historyCommandProcessor.Execute(handler, swapCommand);
            }
            else
            {
                // Reached only when each array holds exactly one item, since the total is two and
                // neither holds two, so index 0 is valid in both.
                var swapCommand = new SwapGruntObjectAndShapeHistoryCommand(selectedPageObjects[0], selectedShapes[0]);
                var handler = new SwapGruntObjectAndShapeHistoryCommandHandler();
                historyCommandProcessor.Execute(handler, swapCommand);
            }
        }
    }
}
