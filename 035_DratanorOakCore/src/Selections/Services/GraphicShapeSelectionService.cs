/*
 * Tracks which nodes of one page object are selected. On each selection-pipeline result it looks
 * up that page object's selection result and raises SelectionUpdated. IsSelected answers from the
 * stored lookup and gives false when nothing was found for the key. The constructor subscribes and
 * handles the pipeline's last result at once. Dispose unsubscribes, guarded by an interlocked
 * flag.
 */
using System;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library.Threading;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;


namespace Dratanor.Oak.Core.Selections.Services
{
    [Obsolete("Remove this and make GizmoBase subscribe directly like with highlights")]
    public class GraphicShapeSelectionService : IResultHandler<PageSelectionResult>, IDisposable
    {
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private readonly PageObjectKey _pageObjectKey;
        private readonly ISelectionPipeline _selectionPipeline;
        private Maybe<IPageObjectSelectionResult> _pageObjectResult;

        private EventSource<GraphicShapeSelectionService, EventArgs> _selectionUpdated;

        public GraphicShapeSelectionService(PageObjectKey pageObjectKey, ISelectionPipeline selectionPipeline)
        {
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
            _pageObjectKey = pageObjectKey;
            _selectionPipeline.Subscribe(this);

            Handle(_selectionPipeline.LastResult);
        }

        /// <inheritdoc />
        public IEvent<GraphicShapeSelectionService, EventArgs> SelectionUpdated => _selectionUpdated.Get();

        /// <inheritdoc />
        public void Dispose()
        {
            // The interlocked compare-exchange both sets the flag and decides whether this call
            // returns early, so Dispose can be called repeatedly.
            if (_isDisposed.CompareExchangeTo(true))
                return;

            _selectionPipeline.Unsubscribe(this);
        }

        /// <inheritdoc />
        public void Handle(PageSelectionResult result)
        {
            // The lookup is overwritten on every result, so once the page object drops out of the
            // selection, IsSelected returns false.
            _pageObjectResult = result.FindPageObjectResult<IPageObjectSelectionResult>(_pageObjectKey);
            _selectionUpdated.Raise(this, EventArgs.Empty);
        }

        public bool IsSelected(SyntaxNodeIdentifier identifier)
        {
            if (_pageObjectResult.HasValue == false)
                return false;

            // Only the identifier's node key is compared against the selected nodes.
            return _pageObjectResult.Value.SelectedNodes.Contains(identifier.NodeKey);
        }
    }
}
