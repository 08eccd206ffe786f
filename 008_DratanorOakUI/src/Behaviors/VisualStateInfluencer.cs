using System;
using System.Reactive.Subjects;

namespace Dratanor.Oak.UI.Behaviors
{
    /// <summary>
    /// The visual state signal of one window's overlay: every state set is emitted to the current
    /// subscribers.
    /// </summary>
    public sealed class VisualStateInfluencer : IVisualStateInfluencer, IDisposable
    {
        private readonly Subject<VisualState> _visualStateSignal = new Subject<VisualState>();

        public IObservable<VisualState> VisualStateSignal => _visualStateSignal;

        public void SetStateSignal(VisualState state)
        {
            _visualStateSignal.OnNext(state);
        }

        public void Dispose()
        {
            _visualStateSignal.Dispose();
        }
    }
}
