/*
 * Tracks whether one node of one page object is covered by the highlight pipeline's results, and
 * calls back each time that flips. The constructor first seeds IsHighlighted from the pipeline's
 * last result, if there is one, and only then subscribes. The first pushed result is therefore
 * compared against that seed. Dispose ends the subscription.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.Gizmos
{
    /// <summary>
    /// Follows the page highlight for one node of a page object: IsHighlighted tells whether the
    /// latest highlight covers it, and the callback runs each time that changes.
    /// </summary>
    public sealed class NodeGizmoHighlightState : INodeGizmoHighlightState
    {
        private readonly Action _onHighlightChanged;
        private readonly PageObjectKey _pageObjectKey;
        private readonly ISyntaxNodePath _nodePath;
        private readonly IDisposable _subscription;

        public NodeGizmoHighlightState(PageObjectKey pageObjectKey, ISyntaxNodePath nodePath, IHighlightPipeline highlightPipeline, Action onHighlightChanged)
        {
            if (highlightPipeline == null) throw new ArgumentNullException(nameof(highlightPipeline));
            _pageObjectKey = pageObjectKey;
            _nodePath = nodePath ?? throw new ArgumentNullException(nameof(nodePath));
            _onHighlightChanged = onHighlightChanged ?? throw new ArgumentNullException(nameof(onHighlightChanged));

            // When no result has been pushed yet, the node starts unhighlighted because the
            // property keeps its default of false.
            if (highlightPipeline.LastResult != null)
                IsHighlighted = highlightPipeline.LastResult.IsHighlighted(_pageObjectKey, _nodePath);
            _subscription = highlightPipeline.Subscribe(OnHighlight);
        }

        public bool IsHighlighted { get; private set; }

        public void Dispose() => _subscription.Dispose();

        private void OnHighlight(PageHighlightResult result)
        {
            var isHighlighted = result.IsHighlighted(_pageObjectKey, _nodePath);
            // Only a change fires the callback. A new result that still covers the node, or still
            // misses it, is dropped, so the callback runs once per flip and not once per result.
            if (isHighlighted == IsHighlighted) return;
            // The property is stored before the callback runs, so a callback that reads
            // IsHighlighted sees the new value.
            IsHighlighted = isHighlighted;
            _onHighlightChanged();
        }
    }
}
