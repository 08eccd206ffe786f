/*
 * Narrows the multi-selection state to one page object. The selection holds a value only when
 * exactly one page object is selected and is empty for none or several. It recomputes on every
 * Changed event of the multi state, to which it subscribes weakly. It raises its own Changed only
 * when the value differs. The first computation runs in the constructor, before the subscription.
 */
using System;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Selections
{
    public sealed class SinglePageObjectSelectionState : ISingleSelectionState<IPageObjectSelectionResult>
    {
        private readonly MultiPageObjectSelectionState _multiSelectionState;

        private EventSource<ISingleSelectionState<IPageObjectSelectionResult>, EventArgs> _changed;
        private EventListener _listener;
        private Maybe<IPageObjectSelectionResult> _selection;

        public SinglePageObjectSelectionState(MultiPageObjectSelectionState multiSelectionState)
        {
            _multiSelectionState = multiSelectionState ?? throw new ArgumentNullException(nameof(multiSelectionState));
            UpdateSelectionState();
            // A weak subscription, so the multi state's event alone does not keep this object
            // alive.
            _listener.SubscribeWeak(_multiSelectionState.Changed,
                SelectionStateOnChanged);
        }

        /// <inheritdoc />
        public IEvent<ISingleSelectionState<IPageObjectSelectionResult>, EventArgs> Changed => _changed.Get();

        /// <summary>
        /// Returns true when both are empty, or when both hold the same result by reference, since
        /// != on an interface type compares references.
        /// </summary>
        private bool Compare(Maybe<IPageObjectSelectionResult> source, Maybe<IPageObjectSelectionResult> other)
        {
            // One has value, the other one does not
            if (source.HasValue != other.HasValue)
                return false;

            if (source.HasValue && source.Value != other.Value)
                return false;

            return true;
        }

        private void SelectionStateOnChanged(IMultiSelectionState<IPageObjectSelectionResult> sender, EventArgs args)
        {
            UpdateSelectionState();
        }

        private void UpdateSelectionState()
        {
            var multiOrigins = _multiSelectionState.GetSelections();
            Maybe<IPageObjectSelectionResult> selection =
                Maybe<IPageObjectSelectionResult>.Empty;
            // For example, two selected page objects give an empty selection, the same as none.
            if (multiOrigins.Count == 1)
                selection = new Maybe<IPageObjectSelectionResult>(multiOrigins[0]);

            // Only raise event if something actually changed
            if (Compare(selection, _selection) == false)
            {
                _selection = selection;
                _changed.Raise(this, EventArgs.Empty);
            }
        }

        /// <inheritdoc />
        public Maybe<IPageObjectSelectionResult> GetSelection()
        {
            return _selection;
        }
    }
}
