/*
 * Hands out node highlight and selection states bound to the two pipelines given once at
 * construction. Callers supply only the page object key, the node path and the callback. Each
 * returned state is already subscribed, and its caller must dispose it to end that subscription.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.Gizmos
{
    /// <summary>
    /// Makes the highlight and selection states of gizmo nodes over one window's pipelines.
    /// </summary>
    public sealed class NodeGizmoStateFactory : INodeGizmoStateFactory
    {
        private readonly IHighlightPipeline _highlightPipeline;
        private readonly ISelectionPipeline _selectionPipeline;

        public NodeGizmoStateFactory(ISelectionPipeline selectionPipeline, IHighlightPipeline highlightPipeline)
        {
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
            _highlightPipeline = highlightPipeline ?? throw new ArgumentNullException(nameof(highlightPipeline));
        }

        /// <summary>
        /// Throws ArgumentNullException from the state's constructor when nodePath or callback is
        /// null.
        /// </summary>
        public INodeGizmoHighlightState CreateHighlightState(PageObjectKey pageObjectKey, ISyntaxNodePath nodePath, Action callback)
            => new NodeGizmoHighlightState(pageObjectKey, nodePath, _highlightPipeline, callback);

        /// <summary>
        /// The callback receives the new selected value on each change, as handed on by
        /// NodeGizmoSelectionState.
        /// </summary>
        public INodeGizmoSelectionState CreateSelectionState(PageObjectKey pageObjectKey, ISyntaxNodePath nodePath, Action<bool> callBack)
            => new NodeGizmoSelectionState(pageObjectKey, nodePath, _selectionPipeline, callBack);
    }
}
