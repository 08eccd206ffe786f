/*
 * Holds a tree of selection nodes whose leaves are what is selected, with nodes matched by IsSame
 * on their Selection rather than by reference. Add copies an incoming chain, or a root's children,
 * into this tree through Merge, and every removal goes through RemoveChild. Both raise the added
 * and removed events on the container whose method was called, whichever node actually changes.
 * Find locates a node by walking the argument's ancestor chain from the top down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Events;
using Dratanor.SelectionSystem.EventArguments;

namespace Dratanor.SelectionSystem
{
    /// <summary>
    /// A node of the selection tree. Built from a selection, it also builds the chain of its
    /// ancestors through CreateParentSelection, so that it joins a tree from the top. The selected
    /// items are the leaves; a node's events report each node added or removed through its methods.
    /// </summary>
    internal class SelectionContainer : ISelectionContainer
    {
        private readonly List<SelectionContainer> _selections = new List<SelectionContainer>();
        private readonly SelectionContainer _parent;
        private EventSource<ISelectionContainer, SelectionAddedEventArgs> _selectionAdded;
        private EventSource<ISelectionContainer, SelectionRemovedEventArgs> _selectionRemoved;

        /// <summary>
        /// Each parent runs this same constructor, so the whole chain up to a selection whose
        /// CreateParentSelection returns null is built at once, detached from any tree.
        /// </summary>
        public SelectionContainer(ISelectionNode selection)
        {
            Selection = selection ?? throw new ArgumentNullException(nameof(selection));
            var parentSelection = selection.CreateParentSelection();
            if (parentSelection != null)
            {
                _parent = new SelectionContainer(parentSelection);
                _parent._selections.Add(this);
            }
        }

        /// <summary>
        /// Selection stays null, which makes this a root: IsSame never matches it, Find stops at
        /// it, and an empty one has width 0.
        /// </summary>
        protected SelectionContainer()
        {
        }

        /// <summary>
        /// Makes Merge's own nodes; the argument's containers are never adopted, only their
        /// selections.
        /// </summary>
        private SelectionContainer(SelectionContainer parent, ISelectionNode selection)
        {
            _parent = parent;
            Selection = selection;
        }

        public ISelectionContainer Parent => _parent;

        public ISelectionNode Selection { get; }

        public IEnumerable<ISelectionContainer> Selections => _selections;

        public IEvent<ISelectionContainer, SelectionAddedEventArgs> SelectionAdded => _selectionAdded.Get();

        public IEvent<ISelectionContainer, SelectionRemovedEventArgs> SelectionRemoved => _selectionRemoved.Get();

        /// <summary>
        /// Takes a node with its ancestors, or a whole tree given as a root container.
        /// </summary>
        public void Add(ISelectionContainer selection, SelectionAddMode mode)
        {
            // Find returns null for a root argument, so a root in Toggle mode is merged instead of
            // removed.
            if (mode == SelectionAddMode.Toggle && GetContainer(selection) != null)
            {
                Remove(selection);
                return;
            }

            var tops = new List<ISelectionContainer>();
            // A root contributes its top-level children; any other node is climbed to its top
            // ancestor, so a leaf C under B under A gives tops [A].
            if (selection.Selection == null)
            {
                tops.AddRange(selection.Selections);
            }
            else
            {
                var top = selection;
                while (top.Parent != null) top = top.Parent;
                tops.Add(top);
            }

            if (mode == SelectionAddMode.SelectAndRemoveOthers)
            {
                // Pruning first leaves the nodes that the added tree also holds in place, with no
                // removed and re-added events.
                KeepOnly(this, tops);
            }

            Merge(this, tops);
        }

        public void CapAt<T>() where T : ISelectionNode => CapAt<T>(this);

        public void Clear()
        {
            foreach (var child in _selections.ToList()) RemoveChild(this, child);
        }

        public ISelectionContainer GetContainer(ISelectionContainer selection) => Find(selection);

        public IEnumerable<T> Get<T>() where T : ISelectionNode =>
            Subtree().Select(x => x.Selection).OfType<T>().ToList();

        /// <summary>
        /// Counts leaves: a root with top A holding B and C, and a childless top D, gives 2 + 1 =
        /// 3.
        /// </summary>
        public int GetWidth() =>
            _selections.Count == 0 ? (Selection == null ? 0 : 1) : _selections.Sum(x => x.GetWidth());

        public bool IsSame(ISelectionContainer selectionContainer) =>
            Selection != null && selectionContainer?.Selection != null && Selection.IsSame(selectionContainer.Selection);

        /// <summary>
        /// Removes the node with everything below it, and the ancestors left without children, so
        /// the other selected leaves stay as they were.
        /// </summary>
        public void Remove(ISelectionContainer selection)
        {
            var node = Find(selection);
            if (node == null) return;

            var parent = node._parent;
            RemoveChild(parent, node);
            // Stops at this container, so the root is never detached, or at an ancestor that still
            // has children.
            while (parent != this && parent._selections.Count == 0)
            {
                var grandParent = parent._parent;
                RemoveChild(grandParent, parent);
                parent = grandParent;
            }
        }

        public void ResendAddEvents()
        {
            foreach (var node in Subtree().Where(x => x.Selection != null))
            {
                _selectionAdded.Raise(this, new SelectionAddedEventArgs(node.Selection));
            }
        }

        private void CapAt<T>(SelectionContainer node) where T : ISelectionNode
        {
            foreach (var child in node._selections.ToList())
            {
                // The first T on each path becomes a leaf; deeper T nodes are not visited.
                if (child.Selection is T)
                {
                    foreach (var grandChild in child._selections.ToList()) RemoveChild(child, grandChild);
                }
                else
                {
                    CapAt<T>(child);
                }
            }
        }

        /// <summary>
        /// Follows the selection's chain of ancestors down from this node.
        /// </summary>
        private SelectionContainer Find(ISelectionContainer selection)
        {
            var path = new Stack<ISelectionContainer>();
            // Pushes from the argument up to its top, stopping at a null Selection; popping then
            // walks down from the top and gives null at the first step with no matching child.
            for (var step = selection; step?.Selection != null; step = step.Parent) path.Push(step);
            if (path.Count == 0) return null;

            var node = this;
            while (node != null && path.Count > 0)
            {
                var step = path.Pop();
                node = node._selections.FirstOrDefault(x => x.IsSame(step));
            }

            return node;
        }

        private void KeepOnly(SelectionContainer node, IEnumerable<ISelectionContainer> kept)
        {
            foreach (var child in node._selections.ToList())
            {
                // A kept child is pruned against the match's own children, so only the added paths
                // survive.
                var match = kept.FirstOrDefault(child.IsSame);
                if (match == null) RemoveChild(node, child);
                else KeepOnly(child, match.Selections);
            }
        }

        private void Merge(SelectionContainer node, IEnumerable<ISelectionContainer> added)
        {
            foreach (var item in added)
            {
                var child = node._selections.FirstOrDefault(x => x.IsSame(item));
                if (child == null)
                {
                    child = new SelectionContainer(node, item.Selection);
                    node._selections.Add(child);
                    // Parents are raised before their children, the same order ResendAddEvents
                    // uses.
                    _selectionAdded.Raise(this, new SelectionAddedEventArgs(child.Selection));
                }

                Merge(child, item.Selections);
            }
        }

        private void RemoveChild(SelectionContainer node, SelectionContainer child)
        {
            node._selections.Remove(child);
            // Reversed pre-order reports descendants before ancestors and ends with the detached
            // child.
            foreach (var removed in child.Subtree().Reverse())
            {
                _selectionRemoved.Raise(this, new SelectionRemovedEventArgs(removed.Selection));
            }
        }

        private IEnumerable<SelectionContainer> Subtree() =>
            new[] { this }.Concat(_selections.SelectMany(x => x.Subtree()));
    }
}
