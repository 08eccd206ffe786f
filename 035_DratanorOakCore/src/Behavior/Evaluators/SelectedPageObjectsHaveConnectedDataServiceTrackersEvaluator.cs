/*
 * Decides whether a command may run: true only when at least one page object is selected and the
 * data service manager reports connected trackers. The answer is recomputed whenever either the
 * selection or the set of data services changes. The result is cached, and CanExecuteChanged fires
 * only when the cached answer flips.
 */
using System;
using Dratanor.Events;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Selections;

namespace Dratanor.Oak.Core.Behavior.Evaluators
{
    public class SelectedPageObjectsHaveConnectedDataServiceTrackersEvaluator : ICommandEvaluator
    {
        private readonly DataServiceManager _dataServiceManager;
        private readonly IMultiSelectionState<IPageObjectSelectionResult> _selectionState;

        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;

        /// <summary>
        /// Starts false and is set only in CheckCanExecute, which the constructor never calls, so
        /// CanExecute returns false until the first selection or data-service change.
        /// </summary>
        private bool _canExecute;

        private EventListener _listener;

        public SelectedPageObjectsHaveConnectedDataServiceTrackersEvaluator(IMultiSelectionState<IPageObjectSelectionResult> selectionState, DataServiceManager dataServiceManager)
        {
            _selectionState = selectionState ?? throw new ArgumentNullException(nameof(selectionState));
            _dataServiceManager = dataServiceManager ?? throw new ArgumentNullException(nameof(dataServiceManager));

            _listener.SubscribeWeak(_selectionState.Changed, (_, __) => CheckCanExecute());
            _listener.SubscribeWeak(_dataServiceManager.DataServicesChanged, (_, __) => CheckCanExecute());
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged
        {
            get { return _canExecuteChanged.Get(); }
        }

        private void CheckCanExecute()
        {
            // Either condition failing gives false. An empty selection never asks the manager
            // about trackers.
            var canExecute = !_selectionState.GetSelections().IsEmpty && _dataServiceManager.HasConnectedTrackers();
            // Skipping equal results keeps listeners quiet. For example, growing the selection
            // from one to two objects while trackers stay connected stays true and raises nothing.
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
