/*
 * Presents an ISelectionManager as an ISimpleSelectionManager limited to one node type,
 * TMonitoredSelection. Batch calls drop other types with OfType, and single-item calls with
 * another type return without effect. Queries count or report only monitored nodes. The manager's
 * added and removed events are narrowed the same way and re-raised with this service as sender,
 * using new event args that carry the same selection object. The parameterless Deselect is the
 * exception: it clears the manager completely, monitored nodes or not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Events;
using Dratanor.SelectionSystem.EventArguments;

namespace Dratanor.SelectionSystem
{
    public class SelectionTypeMonitorSelectionService<TMonitoredSelection> : ISimpleSelectionManager
        where TMonitoredSelection : class, ISelectionNode
    {
        #region fields and properties

        /// <summary>
        /// All selection state lives in the wrapped manager; this class only filters and forwards.
        /// </summary>
        private readonly ISelectionManager _selectionManager;
        private EventListener _listener;
        private EventSource<SelectionTypeMonitorSelectionService<TMonitoredSelection>, SelectionAddedEventArgs> _selectionAdded;
        private EventSource<SelectionTypeMonitorSelectionService<TMonitoredSelection>, SelectionRemovedEventArgs> _selectionRemoved;

        /// <summary>
        /// Enumerates the manager's monitored nodes again on every read.
        /// </summary>
        public int Count => _selectionManager.Get<TMonitoredSelection>().Count();

        public IEvent<ISelectionEventProvider, SelectionAddedEventArgs> SelectionAdded => _selectionAdded.Get();

        public IEvent<ISelectionEventProvider, SelectionRemovedEventArgs> SelectionRemoved => _selectionRemoved.Get();

        #endregion

        #region constructor

        /// <summary>
        /// Rejects a null manager, then subscribes to its added and removed events so monitored
        /// changes are forwarded.
        /// </summary>
        public SelectionTypeMonitorSelectionService(ISelectionManager selectionManager)
        {
            if (selectionManager == null)
            {
                throw new ArgumentNullException(nameof(selectionManager));
            }

            _selectionManager = selectionManager;
            _listener.SubscribeWeak<ISelectionEventProvider, SelectionAddedEventArgs>(
                _selectionManager.SelectionAdded, SelectionManagerOnSelectionAdded);
            _listener.SubscribeWeak<ISelectionEventProvider, SelectionRemovedEventArgs>(
                _selectionManager.SelectionRemoved, SelectionManagerOnSelectionRemoved);
        }

        #endregion

        #region methods

        private void OnSelectionAdded(TMonitoredSelection monitoredSelection)
        {
            _selectionAdded.Raise(this, new SelectionAddedEventArgs(monitoredSelection));
        }

        private void OnSelectionRemoved(TMonitoredSelection monitoredSelection)
        {
            _selectionRemoved.Raise(this, new SelectionRemovedEventArgs(monitoredSelection));
        }

        private void SelectionManagerOnSelectionAdded(ISelectionEventProvider sender, SelectionAddedEventArgs args)
        {
            // Events for nodes of other types stop here, so subscribers see only
            // TMonitoredSelection changes.
            var selection = args.Selection as TMonitoredSelection;
            if (selection == null)
            {
                return;
            }

            OnSelectionAdded(selection);
        }

        private void SelectionManagerOnSelectionRemoved(
            ISelectionEventProvider sender, SelectionRemovedEventArgs args)
        {
            var selection = args.Selection as TMonitoredSelection;
            if (selection == null)
            {
                return;
            }

            OnSelectionRemoved(selection);
        }

        #region ISelectionService members

        public void Deselect()
        {
            // Not filtered: clears the manager's whole selection, including nodes of other types.
            _selectionManager.Deselect();
        }

        public void Deselect(IEnumerable<ISelection> selections)
        {
            // OfType is deferred, so the manager walks the filtered sequence itself and
            // non-monitored items are skipped without notice.
            var typedSelections = selections.OfType<TMonitoredSelection>();
            _selectionManager.Deselect(typedSelections);
        }

        public void Deselect(ISelection selection)
        {
            // A selection of another type is outside this service, so the call does nothing.
            var typedSelection = selection as TMonitoredSelection;
            if (typedSelection == null)
            {
                return;
            }
            _selectionManager.Deselect(typedSelection);
        }

        public IEnumerable<TSelection> Get<TSelection>()
            where TSelection : class, ISelection
        {
            // Like the other members, this query is narrowed to TMonitoredSelection; monitored
            // selections castable to TSelection are returned.
            return _selectionManager.Get<TMonitoredSelection>().OfType<TSelection>();
        }

        public bool IsSelected(ISelection selection)
        {
            // Returns false for other types even when the manager has them selected.
            var typedSelection = selection as TMonitoredSelection;
            if (typedSelection == null)
            {
                return false;
            }
            return _selectionManager.IsSelected(typedSelection);
        }

        public void SelectOnly(IEnumerable<ISelection> selections)
        {
            // If no item is monitored, the manager gets an empty sequence. SelectionManager clears
            // its whole selection for an empty sequence that is not an ICommonRootFilterGroup.
            var typedSelections = selections.OfType<TMonitoredSelection>();
            _selectionManager.SelectOnly(typedSelections);
        }

        public void SelectOnly(ISelection selection)
        {
            // Unlike the batch form, a non-monitored single selection leaves the current selection
            // untouched.
            var typedSelection = selection as TMonitoredSelection;
            if (typedSelection == null)
            {
                return;
            }
            _selectionManager.SelectOnly(typedSelection);
        }
        
        public void Select(IEnumerable<ISelection> selections)
        {
            var typedSelections = selections.OfType<TMonitoredSelection>();
            _selectionManager.Select(typedSelections);
        }

        public void Select(ISelection selection)
        {
            var typedSelection = selection as TMonitoredSelection;
            if (typedSelection == null)
            {
                return;
            }
            _selectionManager.Select(typedSelection);
        }

        public void SelectToggle(IEnumerable<ISelection> selections)
        {
            // SelectionManager toggles the filtered set as a group: all monitored items are
            // removed if all are selected, otherwise all are added.
            var typedSelections = selections.OfType<TMonitoredSelection>();
            _selectionManager.SelectToggle(typedSelections);
        }

        public void SelectToggle(ISelection selection)
        {
            var typedSelection = selection as TMonitoredSelection;
            if (typedSelection == null)
            {
                return;
            }
            _selectionManager.SelectToggle(typedSelection);
        }

        #endregion

        #endregion
    }
}
