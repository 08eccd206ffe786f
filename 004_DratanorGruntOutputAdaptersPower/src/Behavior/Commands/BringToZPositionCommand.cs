/*
 * Moves the selected PowerPoint shapes and the shapes bound to the selected grunt page objects
 * together in z-order on the active slide. The handler translates every selected item into its
 * one-based index in the slide's shape collection. It then applies the z-order command to a single
 * range built from those indices and finally force-synchronizes every shape on the slide.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Library.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands
{
    public class BringToZPositionCommand : ISelectionProviderCommand
    {
        internal BringToZPositionCommand(IUIManager uiManager, WindowBinder windowBinder, Window window, IDocumentWindow documentWindow, ZOrderCmd zOrderCommand)
        {
            this.UiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
            this.DocumentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
            this.WindowBinder = windowBinder ?? throw new ArgumentNullException(nameof(windowBinder));
            this.Window = window ?? throw new ArgumentNullException(nameof(window));
            this.ZOrderCommand = zOrderCommand;
        }

        public IDocumentWindow DocumentWindow { get; }

        public IUIManager UiManager { get; }

        internal WindowBinder WindowBinder { get; }

        public Window Window { get; }

        public ZOrderCmd ZOrderCommand { get; }
    }

    public class BringToZPositionCommandHandler : ICommandHandler<BringToZPositionCommand>
    {
        public void Execute(BringToZPositionCommand command)
        {
            var doc = command.DocumentWindow;
            var gbinder = command.WindowBinder;
            var uiManager = command.UiManager.SelectionPipeline;
            var order = command.ZOrderCommand;

            var page = command.Window.ActivePage;
            var slide = doc.ActiveSlide;

            // The slide is synchronized before its shape list is copied, so the indices below
            // match the collection that Range is built from.
            slide.SynchronizeShapes();

            ImmutableArray<IObject> selectedShapes;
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

            var selectedPageObjectKeys = uiManager.LastResult.PageObjectSelections.Select(x => x.PageObjectKey).ToImmutableArray();
            var selectedPPPageObjects = gbinder.BinderResolver.ResolvePageObjectBinders(page, selectedPageObjectKeys);

            var shapes = slide.Shapes.ToArray();

            // Maps each shape id to its one-based position. For example, ids 7, 12 and 3 give
            // {7:1, 12:2, 3:3}. Add throws if two shapes share an id.
            var lookup = new Dictionary<int, int>();
            for (int i = 0; i < shapes.Length; i++)
            {
                lookup.Add(shapes[i].Id, i + 1);
            }

            // Plain shapes come first and bound page-object shapes follow. With the example above,
            // selecting id 3 and a page object whose shape id is 12 gives [3, 2]. A lookup for an
            // id that is not on the slide throws KeyNotFoundException.
            var ids = new int[selectedShapes.Length + selectedPPPageObjects.Length];

            var pos = 0;
            foreach (var item in selectedShapes)
            {
                ids[pos] = lookup[item.Id];
                pos++;
            }

            foreach (var item in selectedPPPageObjects)
            {
                ids[pos] = lookup[item.Shape.Id];
                pos++;
            }

            // All selected items are reordered in one call on one range, and the range is disposed
            // afterwards.
            using (var range = slide.Shapes.Range(ids))
            {
                range.ZOrder(order);
            }

            // Every shape, not only the moved ones, is force-synchronized after the reorder.
            foreach (var shape in slide.Shapes)
            {
                shape.ForceSynchronize();
            }
        }
    }
}
