/*
 * Tracks whether the document window's current view supports going to a slide, by testing the view
 * for IFeatureGotoSlide on each ViewChanged event. The constructor's subscription caches that
 * answer for CanExecute() and raises CanExecuteChanged only when it flips. The explicit interface
 * property builds a separate stream of the same test for consumers that want one.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Events;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class GotoSlideEvaluator : ICommandEvaluator, Oak.Core.Evaluators.ICanGotoPageEvaluator, IDisposable
    {
        private readonly IDisposable _subscription;

        public GotoSlideEvaluator(IDocumentWindow documentWindow)
        {
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
            // The event payload is ignored, and View is read when each event arrives. StartWith
            // supplies the view's state at construction; if that is false, CheckCanExecute finds
            // nothing changed and raises no event.
            _subscription = EventObservable.From(_documentWindow.ViewChanged)
                .Select(_ => _documentWindow.View is IFeatureGotoSlide)
                .StartWith(_documentWindow.View is IFeatureGotoSlide)
                .Subscribe(CheckCanExecute);
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        /// <summary>
        /// The same answer as a stream, for the evaluator resolvers of the core's commands.
        /// </summary>
        IObservable<bool> Oak.Core.Evaluators.ICommandEvaluator.CanExecute =>
            EventObservable.From(_documentWindow.ViewChanged)
                .Select(_ => _documentWindow.View is IFeatureGotoSlide)
                .StartWith(_documentWindow.View is IFeatureGotoSlide)
                .DistinctUntilChanged();

        private void CheckCanExecute(bool canExecute)
        {
            // Repeated answers from successive view changes stop here, since this subscription has
            // no DistinctUntilChanged.
            if (_canExecute == canExecute)
                return;
            _canExecute = canExecute;
            _canExecuteChanged.Raise(this, EventArgs.Empty);
        }

        public bool CanExecute() => _canExecute;

        public void Dispose()
        {
            // This does not affect streams taken from the explicit CanExecute property. Each of
            // those subscribes to ViewChanged on its own and reads its starting view at the moment
            // the property is read.
            _subscription.Dispose();
        }

        private readonly IDocumentWindow _documentWindow;
        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
        private bool _canExecute;
    }
}
