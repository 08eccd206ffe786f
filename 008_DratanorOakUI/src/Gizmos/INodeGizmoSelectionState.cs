/*
 * A disposable selection state that exposes IsSelected.
 */
using System;

namespace Dratanor.Oak.UI.Gizmos
{
    public interface INodeGizmoSelectionState : IDisposable
    {
        bool IsSelected { get; }
    }
}
