/*
 * Creates disposable highlight and selection states for a node on a page object. The highlight
 * state takes a plain Action callback; the selection state takes an Action<bool>.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SyntaxStructure;
using System;

namespace Dratanor.Oak.UI.Gizmos
{
    public interface INodeGizmoStateFactory
    {
        INodeGizmoHighlightState CreateHighlightState(PageObjectKey pageObjectKey, ISyntaxNodePath nodePath, Action callback);
        INodeGizmoSelectionState CreateSelectionState(PageObjectKey pageObjectKey, ISyntaxNodePath nodePath, Action<bool> callBack);
    }
}
