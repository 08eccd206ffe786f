/*
 * Reports whether the data service manager currently has connected trackers, caching the answer as
 * a boolean. The constructor subscribes weakly to the manager's DataServicesChanged event and then
 * computes the first value. Each recheck raises CanExecuteChanged only when the cached value
 * flips, so change events that leave the answer the same raise nothing.
 */
using System;
using Dratanor.Events;
using Dratanor.Oak.Core.DocumentManagers;

namespace Dratanor.Oak.Core.Behavior.Evaluators
{
    public class HasConnectedDataServiceTrackersEvaluator : ICommandEvaluator
    {
        private readonly DataServiceManager _dataServiceManager;
        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
        private bool _canExecute;
        private EventListener _listener;

        public HasConnectedDataServiceTrackersEvaluator(DataServiceManager dataServiceManager)
        {
            _dataServiceManager = dataServiceManager ?? throw new System.ArgumentNullException(nameof(dataServiceManager));
            _listener.SubscribeWeak(_dataServiceManager.DataServicesChanged, (_, __) =>
            {
                CheckCanExecute();
            });

            // The first check runs after subscribing; the field starts false, so a true result
            // here raises the event once.
            CheckCanExecute();
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        private void CheckCanExecute()
        {
            var value = _dataServiceManager.HasConnectedTrackers();
            if (_canExecute != value)
            {
                _canExecute = value;
                OnCanExecuteChanged();
            }
        }

        private void OnCanExecuteChanged()
        {
            _canExecuteChanged.Raise(this, EventArgs.Empty);
        }

        public bool CanExecute() => _canExecute;
    }
}
