/*
 * Listens to the document window's SelectionChanged event from construction until Dispose, turning
 * native shapes that are bound to page objects into page selections pushed into the selection
 * pipeline. A single bound shape is unselected natively and pushed as a fresh selection of that
 * one page object. With several shapes, the bound ones are added to the pipeline's last selection,
 * and afterwards only the unbound shapes stay natively selected. Shapes are matched to binders
 * through the window binder's active item, and page objects are found through the result
 * inspector.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Selection
{
    public sealed class NativeSelectionHandler : IDisposable
    {
        private readonly IDocumentWindow _documentWindow;
        private readonly IResultInspector _resultInspector;
        private readonly ISelectionPipeline _selectionPipeline;
        private readonly IDisposable _subscription;
        private readonly IWindowBinder _windowBinder;

        public NativeSelectionHandler(IWindowBinder windowBinder, IDocumentWindow documentWindow, ISelectionPipeline selectionPipeline, IResultInspector resultInspector)
        {
            _windowBinder = windowBinder ?? throw new ArgumentNullException("windowBinder");
            _documentWindow = documentWindow ?? throw new ArgumentNullException("documentWindow");
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException("selectionPipeline");
            _resultInspector = resultInspector;
            // Subscribing here means events flow as soon as the object exists; Dispose is the only
            // place the subscription is released.
            _subscription = EventObservable.From<IDocumentWindow, DataEventArgs<ISelection>>(documentWindow.SelectionChanged).Subscribe<DataEventArgs<ISelection>>(DocumentWindowOnSelectionChanged);
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }

        private void DocumentWindowOnSelectionChanged(DataEventArgs<ISelection> args)
        {
            if (args.Value is ISingleShapeSelection singleShapeSelection)
            {
                IPageObjectBinder pageObjectBinder = GetPageObjectBinder(singleShapeSelection.Shape);
                // An unbound shape is left as an ordinary native selection.
                if (pageObjectBinder == null)
                    return;
                IPageObjectResult pageObjectResult = _resultInspector.FindPageObjectResult(pageObjectBinder.PageObjectKey);
                if (pageObjectResult == null)
                    return;
                IPageObjectSelection selectableItem = PageObjectSelectionFactory.Create(pageObjectResult.PageObject);
                // Clearing the native selection before pushing leaves the shape represented only
                // by the page selection.
                _documentWindow.Unselect();
                PageSelection pageSelection = PageSelection.Create(selectableItem);
                _selectionPipeline.Push(pageSelection);
            }
            else
            {
                // Any other selection kind is ignored.
                if (!(args.Value is IMultipleShapesSelection shapesSelection))
                    return;
                var objects = shapesSelection.Shapes;
                System.Collections.Generic.List<IObject> objectList = new System.Collections.Generic.List<IObject>();
                // Starts from the pipeline's last selection rather than an empty one, so bound
                // shapes are combined with what is already selected there.
                PageSelection pageSelection = _selectionPipeline.LastResult.Selection;
                foreach (IObject shape in objects)
                {
                    if (GetPageObjectBinder(shape) is IPageObjectBinder binder)
                    {
                        IPageObjectResult resultByBinder = _resultInspector.FindPageObjectResult(binder.PageObjectKey);
                        if (resultByBinder == null)
                            return;
                        IPageObjectSelection pageObjectSelection = PageObjectSelectionFactory.Create(resultByBinder.PageObject);
                        pageSelection = pageSelection.Select(pageObjectSelection);
                    }
                    else
                        objectList.Add(shape);
                }
                _selectionPipeline.Push(pageSelection);
                // The pipeline is pushed even when nothing was bound; the native selection is then
                // left alone, e.g. 3 shapes with 3 unbound gives 3 <= 3 and returns.
                if (objects.Length <= objectList.Count)
                    return;
                // Every shape was bound, so nothing stays natively selected; otherwise only the
                // unbound shapes remain selected.
                if (objectList.Count == 0)
                    _documentWindow.Unselect();
                else
                    _documentWindow.Select(objectList.ToArray());
            }
        }

        private IPageObjectBinder GetPageObjectBinder(IObject shape)
        {
            // Without an active item there are no binders, so every shape counts as unbound.
            if (!_windowBinder.ActiveItem.HasValue)
                return null;
            foreach (IPageObjectBinder pageObjectBinder in _windowBinder.ActiveItem.Value.PageObjectBinders)
            {
                // Returns the first binder whose Shape equals the given shape under ==.
                if (pageObjectBinder.Shape == shape)
                    return pageObjectBinder;
            }
            return null;
        }
    }
}
