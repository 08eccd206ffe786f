/*
 * Keeps a tree of selected nodes in a root container and makes every change while holding Locker.
 * Each public mutating method takes the lock and calls BeginOperation, which rejects nested calls.
 * It then runs its Unsynced counterpart and calls EndOperation in a finally block. The root
 * container's added and removed events are forwarded: the first one in an operation raises
 * SelectionChanging, and each one is re-raised as SelectionAdded or SelectionRemoved with this
 * manager as sender. EndOperation then raises SelectionChanged once if any were forwarded, so an
 * operation that changes nothing raises no events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Events;
using Dratanor.SelectionSystem.EventArguments;

namespace Dratanor.SelectionSystem
{
    public class SelectionManager : ISelectionManager
    {
        #region fields and properties

        /// <summary>
        /// The live selection tree; every read and write of it happens while Locker is held.
        /// </summary>
        private readonly RootSelectionContainer _rootContainer = new RootSelectionContainer();

        /// <summary>
        /// Set by the first forwarded add or remove of an operation. It keeps SelectionChanging
        /// from firing twice and tells EndOperation that SelectionChanged is due.
        /// </summary>
        private bool _isEventsRaisedDuringOperation;
        /// <summary>
        /// True between BeginOperation and EndOperation; CheckReentrancy uses it to refuse an
        /// operation started from inside another.
        /// </summary>
        private bool _isOperationActive;
        private EventListener _listener;
        private EventSource<ISelectionEventProvider, SelectionAddedEventArgs> _selectionAdded;
        private EventSource<ISelectionManager, EventArgs> _selectionChanged;
        private EventSource<ISelectionManager, EventArgs> _selectionChanging;
        private EventSource<ISelectionEventProvider, SelectionRemovedEventArgs> _selectionRemoved;

        /// <summary>
        /// Guards the tree and both flags. Monitor locks are re-entrant, so event handlers on the
        /// operating thread can still read state; CheckReentrancy is what blocks their changes.
        /// </summary>
        protected readonly object Locker = new object();

        /// <summary>
        /// Another thread waits on Locker until a running operation ends, so it reads false. True
        /// is only visible to callbacks raised during an operation.
        /// </summary>
        public bool IsChanging
        {
            get
            {
                lock (Locker)
                {
                    return _isOperationActive;
                }
            }
        }

        public bool IsEmpty
        {
            get { lock (Locker) { return !_rootContainer.Selections.Any(); } }
        }

        public int LeafCount
        {
            get
            {
                lock (Locker)
                {
                    return _rootContainer.GetWidth();
                }
            }
        }

        public IEvent<ISelectionEventProvider, SelectionAddedEventArgs> SelectionAdded => _selectionAdded.Get();

        public IEvent<ISelectionManager, EventArgs> SelectionChanged => _selectionChanged.Get();

        public IEvent<ISelectionManager, EventArgs> SelectionChanging => _selectionChanging.Get();

        public IEvent<ISelectionEventProvider, SelectionRemovedEventArgs> SelectionRemoved => _selectionRemoved.Get();

        #endregion

        #region constructor

        /// <summary>
        /// Routes the root container's per-node changes into this manager's events.
        /// </summary>
        public SelectionManager()
        {
            _listener.SubscribeWeak<ISelectionContainer, SelectionAddedEventArgs>(
                _rootContainer.SelectionAdded, RootContainerOnSelectionAdded);
            _listener.SubscribeWeak<ISelectionContainer, SelectionRemovedEventArgs>(
                _rootContainer.SelectionRemoved, RootContainerOnSelectionRemoved);
        }

        #endregion

        #region methods

        /// <summary>
        /// The lock keeps other threads out, so this can only trip on the thread already inside an
        /// operation, for example a selection event handler.
        /// </summary>
        private void CheckReentrancy()
        {
            if (_isOperationActive)
            {
                throw new InvalidOperationException(
                    "Reentrancy is not supported. Do not change selections directly from selection event callbacks.");
            }
        }

        /// <summary>
        /// Pairs SelectionChanged with the SelectionChanging raised on the first change, so
        /// listeners see both or neither.
        /// </summary>
        private void EndOperation()
        {
            try
            {
                if (_isEventsRaisedDuringOperation)
                {
                    _selectionChanged.Raise(this, EventArgs.Empty);
                }
            }
            finally
            {
                // Reset even if the work or a handler throws, so later operations can run.
                _isOperationActive = false;
                _isEventsRaisedDuringOperation = false;
            }
        }

        /// <summary>
        /// Builds a separate tree from the input, adding each node with Select, so SelectOnly can
        /// replace the live tree with a single Add. The input is enumerated once. An empty input
        /// gives null unless it is an ICommonRootFilterGroup. For an empty group the tree holds the
        /// group's parent selection, so SelectOnly selects that parent rather than clearing.
        /// </summary>
        private ISelectionContainer MakeTree(IEnumerable<ISelectionNode> selections)
        {
            var selectionTree = new RootSelectionContainer();
            bool isEnumerableEmpty = true;
            foreach (var selection in selections)
            {
                selectionTree.Add(new SelectionContainer(selection), SelectionAddMode.Select);
                isEnumerableEmpty = false;
            }

            if (isEnumerableEmpty)
            {
                var commonRootFilterGroup = selections as ICommonRootFilterGroup;
                if (commonRootFilterGroup != null)
                {
                    selectionTree.Add(new SelectionContainer(commonRootFilterGroup.CreateParentSelection()), SelectionAddMode.Select);
                }
                else
                {
                    // (Nichts zu tun)
                    return null;
                }
                
            }

            return selectionTree;
        }

        /// <summary>
        /// When this runs on a thread already inside an operation, Locker is simply re-entered.
        /// SelectionChanging must go out before the forwarded SelectionAdded.
        /// </summary>
        private void RootContainerOnSelectionAdded(
            ISelectionContainer sender, SelectionAddedEventArgs eventArgs)
        {
            lock (Locker)
            {
                EnsureOperationEventsAreRaised();
                _selectionAdded.Raise(this, eventArgs);
            }
        }

        private void RootContainerOnSelectionRemoved(
            ISelectionContainer sender, SelectionRemovedEventArgs eventArgs)
        {
            lock (Locker)
            {
                // Same ordering as the add handler: SelectionChanging comes before the first
                // SelectionRemoved.
                EnsureOperationEventsAreRaised();
                _selectionRemoved.Raise(this, eventArgs);
            }
        }

        /// <summary>
        /// Public callers invoke this before their try block. If CheckReentrancy throws,
        /// EndOperation does not run, so the outer operation's flags stay intact.
        /// </summary>
        protected void BeginOperation()
        {
            CheckReentrancy();
            _isEventsRaisedDuringOperation = false;
            _isOperationActive = true;
        }

        /// <summary>
        /// The shape every public mutator follows: lock, begin, run the Unsynced variant, end in
        /// finally. The flags reset and SelectionChanged still follows any change made before an
        /// exception.
        /// </summary>
        public void CapAt<T>() where T : ISelectionNode
        {
            lock (Locker)
            {
                BeginOperation();
                try
                {
                    CapAtUnsynced<T>();
                }
                finally
                {
                    EndOperation();
                }
            }
        }

        /// <summary>
        /// Unsynced methods only do the tree work. Called without the lock and Begin/EndOperation,
        /// they skip the reentrancy check and raise no SelectionChanged.
        /// </summary>
        protected void CapAtUnsynced<T>() where T : ISelectionNode
        {
            _rootContainer.CapAt<T>();
        }

        public void Deselect()
        {
            lock (Locker)
            {
                BeginOperation();
                try
                {
                    DeselectUnsynced();
                }
                finally
                {
                    EndOperation();
                }
            }
        }

        public void Deselect(IEnumerable<ISelectionNode> selections)
        {
            lock (Locker)
            {
                BeginOperation();
                try
                {
                    DeselectUnsynced(selections);
                }
                finally
                {
                    EndOperation();
                }
            }
        }

        public void Deselect(ISelectionNode selection)
        {
            lock (Locker)
            {
                BeginOperation();
                try
                {
                    DeselectUnsynced(selection);
                }
                finally
                {
                    EndOperation();
                }
            }
        }

        protected void DeselectUnsynced()
        {
            _rootContainer.Clear();
        }

        /// <summary>
        /// Removes nodes one by one, wrapping each in a new SelectionContainer so it can be passed
        /// to the root container's Remove.
        /// </summary>
        protected void DeselectUnsynced(IEnumerable<ISelectionNode> selections)
        {
            foreach (var selection in selections)
            {
                _rootContainer.Remove(new SelectionContainer(selection));
            }
        }

        protected void DeselectUnsynced(ISelectionNode selection)
        {
            _rootContainer.Remove(new SelectionContainer(selection));
        }

        protected void EnsureOperationEventsAreRaised()
        {
            if (!_isEventsRaisedDuringOperation)
            {
                _isEventsRaisedDuringOperation = true;
                _selectionChanging.Raise(this, EventArgs.Empty);
            }
        }

        public IEnumerable<T> Get<T>() where T : class, ISelectionNode
        {
            lock (Locker)
            {
                return _rootContainer.Get<T>();
            }
        }

        /// <summary>
        /// A node is a leaf only if it is selected and its container has no child containers, so an
        /// unselected node gives false.
        /// </summary>
        public bool IsLeaf(ISelectionNode selection)
        {
            lock (Locker)
            {
                var container = _rootContainer.GetContainer(new SelectionContainer(selection));
                return container != null && !container.Selections.Any();
            }
        }

        public bool IsSelected(ISelectionNode selection)
        {
            lock (Locker)
            {
                return _rootContainer.GetContainer(new SelectionContainer(selection)) != null;
            }
        }

        public void SelectOnly(IEnumerable<ISelectionNode> selections)
        {
            lock (Locker)
            {
                BeginOperation();
                try
                {
                    SelectOnlyUnsynced(selections);
                }
                finally
                {
                    EndOperation();
                }
            }
        }

        public void SelectOnly(ISelectionNode selection)
        {
            lock (Locker)
            {
                BeginOperation();
                try
                {
                    SelectOnlyUnsynced(selection);
                }
                finally
                {
                    EndOperation();
                }
            }
        }

        /// <summary>
        /// A null tree from MakeTree means an empty input that is not an ICommonRootFilterGroup;
        /// SelectOnly then means deselect all.
        /// </summary>
        protected void SelectOnlyUnsynced(IEnumerable<ISelectionNode> selections)
        {
            var newTree = MakeTree(selections);
            if (newTree == null)
            {
                _rootContainer.Clear();
                return;
            }
            _rootContainer.Add(newTree, SelectionAddMode.SelectAndRemoveOthers);
        }

        /// <summary>
        /// The single-node form skips MakeTree and passes the wrapped node straight to the root
        /// container.
        /// </summary>
        protected void SelectOnlyUnsynced(ISelectionNode selection)
        {
            _rootContainer.Add(new SelectionContainer(selection), SelectionAddMode.SelectAndRemoveOthers);
        }
        
        public void Select(IEnumerable<ISelectionNode> selections)
        {
            lock (Locker)
            {
                BeginOperation();
                try
                {
                    SelectUnsynced(selections);
                }
                finally
                {
                    EndOperation();
                }
            }
        }

        public void Select(ISelectionNode selection)
        {
            lock (Locker)
            {
                BeginOperation();
                try
                {
                    SelectUnsynced(selection);
                }
                finally
                {
                    EndOperation();
                }
            }
        }

        public void SelectToggle(IEnumerable<ISelectionNode> selections)
        {
            lock (Locker)
            {
                BeginOperation();
                try
                {
                    SelectToggleUnsynced(selections);
                }
                finally
                {
                    EndOperation();
                }
            }
        }

        public void SelectToggle(ISelectionNode selection)
        {
            lock (Locker)
            {
                BeginOperation();
                try
                {
                    SelectToggleUnsynced(selection);
                }
                finally
                {
                    EndOperation();
                }
            }
        }

        /// <summary>
        /// Toggles the batch as a group. If every node is already selected, all are removed;
        /// otherwise all are added. With A selected and B not, toggling {A, B} leaves both
        /// selected, and toggling again removes both.
        /// </summary>
        protected void SelectToggleUnsynced(IEnumerable<ISelectionNode> selections)
        {
            // Turned into a list because it is counted and then walked up to twice; an IList input
            // is used as it is.
            IList<ISelectionNode> selectedNodes = selections as IList<ISelectionNode> ?? selections.ToList();

            if (selectedNodes.Count == 0)
            {
                return;
            }
            bool areAllSelected = true;
            foreach (var selectedNode in selectedNodes)
            {
                // The public IsSelected takes Locker again on the thread that already holds it; it
                // does not call BeginOperation, so no reentrancy error occurs.
                if (!IsSelected(selectedNode))
                {
                    areAllSelected = false;
                    break;
                }
            }
            if (areAllSelected)
            {
                DeselectUnsynced(selectedNodes);
            }
            else
            {
                // Select is used rather than Toggle because this branch must end with every node
                // selected.
                foreach (var selection in selectedNodes)
                {
                    _rootContainer.Add(new SelectionContainer(selection), SelectionAddMode.Select);
                }
            }
        }

        protected void SelectToggleUnsynced(ISelectionNode selection)
        {
            _rootContainer.Add(new SelectionContainer(selection), SelectionAddMode.Toggle);
        }

        protected void SelectUnsynced(IEnumerable<ISelectionNode> selections)
        {
            // Turned into a list so the input is walked once; an empty batch returns before
            // touching the tree and raises no events.
            IList<ISelectionNode> selectedNodes = selections as IList<ISelectionNode> ?? selections.ToList();

            if (selectedNodes.Count == 0)
            {
                return;
            }
            
            foreach (var selection in selectedNodes)
            {
                _rootContainer.Add(new SelectionContainer(selection), SelectionAddMode.Select);
            }
        }

        protected void SelectUnsynced(ISelectionNode selection)
        {
            _rootContainer.Add(new SelectionContainer(selection), SelectionAddMode.Select);
        }

        #endregion
    }
}
