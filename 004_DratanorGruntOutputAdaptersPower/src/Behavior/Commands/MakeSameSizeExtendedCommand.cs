/*
 * Collects the selected native shapes and selected page objects and shows a key-shape picker over
 * all candidates. Once a key shape is picked, the selections, the key shape and the command's
 * SizeFlag go into a same-size history command run by the session's history command processor. The
 * flow matches the vertical gap command, except that the window comes from the UI manager and the
 * size is passed through.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.UiOperations;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.PowerPoint.Augmentation;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands
{
    /// <summary>
    /// The constructor is internal; the UI manager and document window must be non-null, while Size
    /// is stored without any check.
    /// </summary>
    public class MakeSameSizeExtendedCommand : ISelectionProviderCommand
    {
        internal MakeSameSizeExtendedCommand(
            IUIManager uiManager,
            IDocumentWindow documentWindow,
            SizeFlag size
        )
        {
            this.DocumentWindow = documentWindow ?? throw new ArgumentNullException("documentWindow");
            this.UiManager = uiManager ?? throw new ArgumentNullException("uiManager");
            this.Size = size;
        }

        public IDocumentWindow DocumentWindow { get; }
        public SizeFlag Size { get; }
        public IUIManager UiManager { get; }
    }

    public class MakeSameSizeExtendedCommandHandler
        : ICommandHandler<MakeSameSizeExtendedCommand>
    {
        /// <summary>
        /// Builds the same-size history command with a new handler and runs it through the
        /// processor passed in; size is forwarded unchanged.
        /// </summary>
        void Execute(ImmutableArray<IObject> shapes, ImmutableArray<IPageObject> gruntObjects, IPositionShape keyShape, SizeFlag size, IHistoryCommandProcessor historyCommandProcessor)
        {
            var command = new MakeShapesAndGruntObjectsSameSizeHistoryCommand(shapes, gruntObjects, keyShape, size);
            var handler = new MakeShapesAndGruntObjectsSameSizeHistoryCommandHandler();
            historyCommandProcessor.Execute(handler, command);
        }

        public void Execute(MakeSameSizeExtendedCommand command)
        {
            var doc = command.DocumentWindow;
            var pipeline = command.UiManager.SelectionPipeline;
            var size = command.Size;
            var uiManager = command.UiManager;
            // The window is taken from the UI manager rather than from the command, so page
            // objects come from whatever window the UI manager holds when this runs.
            var window = uiManager.Window;
            var slide = doc.ActiveSlide;
            // Synchronization comes first so the selection and the shapes wrapped below are read
            // from the synchronized slide.
            slide.SynchronizeShapes();
            foreach (var shape in slide.Shapes)
                shape.ForceSynchronize();
            ImmutableArray<IObject> selectedShapes;
            // Only multiple- or single-shape selections yield shapes; any other selection kind
            // gives an empty array and leaves page objects as the only selected items.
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
            // The key set removes duplicates; selected page objects keep page order, and keys with
            // no object on the active page are dropped.
            var selectedPageObjectKeys = pipeline.LastResult.PageObjectSelections.Select(x => x.PageObjectKey).ToImmutableHashSet();
            var allObjects = window.ActivePage.Objects.ToImmutableArray();
            var selectedPageObjects = allObjects.Where(x => selectedPageObjectKeys.Contains(x.Key)).ToImmutableArray();
            // Both selections and the size are captured now, while the history command processor
            // is read only when the picker calls the action.
            var action = new Action<IPositionShape>(keyShape => Execute(selectedShapes, selectedPageObjects, keyShape, size, command.UiManager.Session.HistoryCommandProcessor));
            // Slide shapes with a non-empty GRUNT-PAGEOBJECT tag are left out, so only untagged
            // native shapes join the page objects as candidates, each flagged as selected or not.
            var distributableObjects = System.Linq.Enumerable.Union<IPositionShape>(
                allObjects.Select(x => new GruntShape(x, selectedPageObjectKeys.Contains(x.Key))),
                doc.ActiveSlide.Shapes
                    .Where(x => string.IsNullOrEmpty(x.Tags.GetValueByName("GRUNT-PAGEOBJECT")))
                    .Select(x => new PPShape(x, selectedShapes.Contains(x)))
            );

            // The resize does not happen here; the history command runs only when the picker
            // invokes the action.
            uiManager.Execute(new SelectKeyshapeUIOperation(distributableObjects, action));
        }
    }
}
