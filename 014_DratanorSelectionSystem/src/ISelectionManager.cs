/*
 * Public contract for a hierarchical selection store over ISelectionNode. Besides the per-node
 * added and removed events it inherits, it adds SelectionChanging and SelectionChanged for whole
 * operations. It offers queries for emptiness, leaf count, membership and leaf status. Select,
 * select-only, toggle and deselect each come in single and batch forms.
 */
using System;
using System.Collections.Generic;
using Dratanor.Events;
using Dratanor.SelectionSystem.EventArguments;

namespace Dratanor.SelectionSystem
{
    public interface ISelectionManager : ISelectionEventProvider
    {
        bool IsEmpty { get; }

        int LeafCount { get; }

        IEvent<ISelectionManager, EventArgs> SelectionChanged { get; }

        IEvent<ISelectionManager, EventArgs> SelectionChanging { get; }

        void CapAt<T>() where T : ISelectionNode;

        void Deselect();

        void Deselect(IEnumerable<ISelectionNode> selections);

        void Deselect(ISelectionNode selection);

        IEnumerable<T> Get<T>() where T : class, ISelectionNode;

        bool IsLeaf(ISelectionNode selection);

        bool IsSelected(ISelectionNode selection);

        void SelectOnly(IEnumerable<ISelectionNode> selections);

        void SelectOnly(ISelectionNode selection);
        
        void SelectToggle(IEnumerable<ISelectionNode> selections);

        void SelectToggle(ISelectionNode selection);

        void Select(IEnumerable<ISelectionNode> selections);

        void Select(ISelectionNode selection);
    }
}
