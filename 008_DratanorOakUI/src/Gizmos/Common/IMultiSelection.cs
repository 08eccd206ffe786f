/*
 * Emits each change as an immutable set of selectables, reports drag completion, and exposes
 * whether a drag is active.
 */
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    public interface IMultiSelection
    {
        IObservable<ImmutableHashSet<IMultiSelectable>> Changed { get; }
        IObservable<InputElementDragDrop.CompleteEvent> Completed { get; }
        bool IsDragging { get; }
    }
}
