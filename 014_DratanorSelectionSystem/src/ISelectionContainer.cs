/*
 * Internal tree contract used by SelectionManager. A container exposes a Selection node, its
 * Parent and its child Selections, and raises added and removed events. SelectionManager changes
 * the tree only through Add with a SelectionAddMode, Remove, Clear and CapAt. It reads the tree
 * through GetContainer, Get and GetWidth.
 */
using System.Collections.Generic;
using Dratanor.Events;
using Dratanor.SelectionSystem.EventArguments;

namespace Dratanor.SelectionSystem
{
    internal interface ISelectionContainer
    {
        ISelectionContainer Parent { get; }

        ISelectionNode Selection { get; }
        IEnumerable<ISelectionContainer> Selections { get; }

        IEvent<ISelectionContainer, SelectionAddedEventArgs> SelectionAdded { get; }

        IEvent<ISelectionContainer, SelectionRemovedEventArgs> SelectionRemoved { get; }

        void Add(ISelectionContainer selection, SelectionAddMode mode);

        void CapAt<T>() where T : ISelectionNode;

        void Clear();

        ISelectionContainer GetContainer(ISelectionContainer selection);

        IEnumerable<T> Get<T>() where T : ISelectionNode;

        int GetWidth();

        bool IsSame(ISelectionContainer selectionContainer);

        void Remove(ISelectionContainer selection);

        void ResendAddEvents();
    }
}
