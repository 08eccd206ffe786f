/*
 * Mirrors the "PasteFromExcel" configuration setting as a command's can-execute state. The
 * constructor subscribes to the setting's observable, and each pushed value goes through
 * SetCanExecute, which stores it and raises CanExecuteChanged only when it differs from the stored
 * one. Dispose ends the subscription.
 */
using System;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Events;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class ExcelPastingOverriddenEvaluator : ICommandEvaluator, IDisposable
    {
        private readonly IDisposable _subscription;
        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
        /// <summary>
        /// Starts false, so the command reports it cannot execute until the observable pushes true.
        /// </summary>
        private bool _canExecute;

        public ExcelPastingOverriddenEvaluator(IConfiguration configuration)
        {
            _subscription = configuration
                .IsEnabledObservable("PasteFromExcel")
                .Subscribe(SetCanExecute);
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged
        {
            get { return _canExecuteChanged.Get(); }
        }

        private void OnCanExecuteChanged()
        {
            _canExecuteChanged.Raise(this, EventArgs.Empty);
        }

        private void SetCanExecute(bool canExecute)
        {
            // A first pushed false raises no event, because it equals the initial false.
            if (_canExecute == canExecute) return;

            _canExecute = canExecute;
            OnCanExecuteChanged();
        }

        public bool CanExecute()
        {
            return _canExecute;
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }
    }
}
