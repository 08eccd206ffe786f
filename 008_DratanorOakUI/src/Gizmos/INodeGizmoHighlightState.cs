/*
 * A disposable highlight state that exposes IsHighlighted.
 */
using System;

namespace Dratanor.Oak.UI.Gizmos
{
    public interface INodeGizmoHighlightState : IDisposable
    {
        bool IsHighlighted { get; }
    }
}
