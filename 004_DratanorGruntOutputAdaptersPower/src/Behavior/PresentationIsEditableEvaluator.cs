using System;
using Dratanor.Events;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    /// <summary>
    /// Enabled while the presentation's edit state lets the add-in write to it (editable, or read
    /// only as the presentation write buffer counts it); disabled until the first state arrives.
    /// </summary>
    public sealed class PresentationIsEditableEvaluator : ICommandEvaluator, Oak.Core.Evaluators.IDocumentIsEditableEvaluator, IDisposable
    {
        private readonly IDisposable _subscription;
        private readonly IPresentation _presentation;

        public PresentationIsEditableEvaluator(IPresentation presentation)
        {
            if (presentation == null)
                throw new ArgumentNullException(nameof(presentation));

            _presentation = presentation;
            _subscription = presentation.PresentationEditStateChanged.Subscribe(OnPresentationEditStateChanged);
        }

        /// <summary>
        /// The same answer as a stream, for the evaluator resolvers of the core's commands.
        /// </summary>
        IObservable<bool> Oak.Core.Evaluators.ICommandEvaluator.CanExecute =>
            System.Reactive.Linq.Observable.DistinctUntilChanged(
                System.Reactive.Linq.Observable.Select(_presentation.PresentationEditStateChanged, x => x.IsActuallyEditable()));

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        public bool CanExecute() => _canExecute;

        public void Dispose()
        {
            _subscription.Dispose();
        }

        private void OnPresentationEditStateChanged(PresentationEditState presentationEditState)
        {
            bool canExecute = presentationEditState.IsActuallyEditable();
            if (canExecute != _canExecute)
            {
                _canExecute = canExecute;
                _canExecuteChanged.Raise(this, EventArgs.Empty);
            }
        }

        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
        private bool _canExecute;
    }
}
