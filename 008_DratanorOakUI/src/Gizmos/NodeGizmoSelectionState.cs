/*
 * Tracks whether one node of one page object is held by the selection pipeline's results, judging
 * each result through its own SelectionResultInspector. Like the highlight state, it seeds
 * IsSelected from the pipeline's last result before subscribing. It fires the callback only on a
 * change and passes the new value. Dispose ends the subscription.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.Gizmos
{
    /// <summary>
    /// Follows the page selection for one node of a page object: IsSelected tells whether the
    /// latest selection holds it, and the callback gets the new value each time that changes.
    /// </summary>
    public sealed class NodeGizmoSelectionState : INodeGizmoSelectionState
    {
        private readonly ISyntaxNodePath _nodePath;
        private readonly Action<bool> _onSelectionChanged;
        private readonly PageObjectKey _pageObjectKey;
        /// <summary>
        /// Each instance makes its own inspector, and that inspector is the only means used to
        /// decide whether a selection result holds the node.
        /// </summary>
        private readonly ISelectionResultInspector _selectionInspector = new SelectionResultInspector();
        private readonly IDisposable _subscription;

        public NodeGizmoSelectionState(PageObjectKey pageObjectKey, ISyntaxNodePath nodePath, ISelectionPipeline selectionPipeline, Action<bool> onSelectionChanged)
        {
            if (selectionPipeline == null) throw new ArgumentNullException(nameof(selectionPipeline));
            _pageObjectKey = pageObjectKey;
            _nodePath = nodePath ?? throw new ArgumentNullException(nameof(nodePath));
            _onSelectionChanged = onSelectionChanged ?? throw new ArgumentNullException(nameof(onSelectionChanged));

            // When there is no earlier result, IsSelected stays false.
            if (selectionPipeline.LastResult != null)
                IsSelected = _selectionInspector.IsNodeSelected(selectionPipeline.LastResult, _pageObjectKey, _nodePath);
            _subscription = selectionPipeline.Subscribe(OnSelection);
        }

        public bool IsSelected { get; private set; }

        public void Dispose() => _subscription.Dispose();

        private void OnSelection(PageSelectionResult result)
        {
            var isSelected = _selectionInspector.IsNodeSelected(result, _pageObjectKey, _nodePath);
            if (isSelected == IsSelected) return;
            // The value is stored before the callback runs, so a handler that reads IsSelected
            // sees the same value it is passed.
            IsSelected = isSelected;
            _onSelectionChanged(isSelected);
        }
    }
}
