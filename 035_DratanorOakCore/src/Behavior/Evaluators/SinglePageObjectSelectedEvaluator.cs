/*
 * Reports whether the single-selection state holds a page object with a non-empty key. The answer
 * is recomputed on each selection change and cached, and CanExecuteChanged fires only when the
 * cached answer changes.
 */
using System;
using Dratanor.Events;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Selections;

namespace Dratanor.Oak.Core.Behavior.Evaluators
{
    public class SinglePageObjectSelectedEvaluator : ICommandEvaluator
    {
        private readonly ISingleSelectionState<IPageObjectSelectionResult> _selectionState;

        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;

        /// <summary>
        /// Starts false and is updated only by CheckCanExecute, which runs on selection change
        /// events and not at construction.
        /// </summary>
        private bool _canExecute;

        private EventListener _listener;

        public SinglePageObjectSelectedEvaluator(ISingleSelectionState<IPageObjectSelectionResult> selectionState)
        {
            _selectionState = selectionState ?? throw new ArgumentNullException(nameof(selectionState));

            _listener.SubscribeWeak(_selectionState.Changed, (_, __) => CheckCanExecute());
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged
        {
            get { return _canExecuteChanged.Get(); }
        }

        private void CheckCanExecute()
        {
            var maybeSelection = _selectionState.GetSelection();
            // Both an absent selection and a selected result whose PageObjectKey is empty give
            // false.
            var canExecute = maybeSelection.HasValue && !maybeSelection.Value.PageObjectKey.IsEmpty;
            // An unchanged answer returns early, so repeated selection events that keep the same
            // result raise no event.
            if(_canExecute == canExecute)
            {
                return;
            }
            _canExecute = canExecute;
            OnCanExecuteChanged();
        }

        private void OnCanExecuteChanged()
        {
            _canExecuteChanged.Raise(this, EventArgs.Empty);
        }

        public bool CanExecute()
        {
            return _canExecute;
        }
    }
}
