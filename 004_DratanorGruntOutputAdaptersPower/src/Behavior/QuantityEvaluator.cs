/*
 * Enables a command whenever a caller-supplied condition holds for an IQuantifier's count, caching
 * the answer for CanExecute() and raising CanExecuteChanged only when it flips. Unlike the
 * selection evaluators, it consumes QuantityChanged as an observable of counts and must be
 * disposed to end that subscription.
 */
using System.Reactive.Linq;
using System;
using Dratanor.Events;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class QuantityEvaluator : ICommandEvaluator, IDisposable
    {
        private readonly IDisposable _subscription;

        public QuantityEvaluator(IQuantifier quantifier, Func<int, bool> condition)
        {
            _quantifier = quantifier ?? throw new ArgumentNullException(nameof(quantifier));
            _condition = condition ?? throw new ArgumentNullException(nameof(condition));
            // StartWith feeds the count read here, so the condition is applied once at
            // construction before any change arrives.
            _subscription = _quantifier.QuantityChanged
                .StartWith(_quantifier.Quantity)
                .Subscribe(OnSlideCountChanged);
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        private bool CheckCanExecuteCore(int quantity)
        {
            // Example: with the condition q => q > 1, a count of 1 gives false and a count of 2
            // gives true.
            return _condition(quantity);
        }

        private void CheckCanExecute(int quantity)
        {
            bool canExecute = CheckCanExecuteCore(quantity);
            if (canExecute != _canExecute)
            {
                // Reached only when the result differs, so flipping the field equals storing it.
                _canExecute = !_canExecute;
                _canExecuteChanged.Raise(this, EventArgs.Empty);
            }
        }

        private void OnSlideCountChanged(int count)
        {
            CheckCanExecute(count);
        }

        public bool CanExecute() => _canExecute;

        public void Dispose()
        {
            // After this no further counts reach the condition, and _canExecute keeps its last
            // value.
            _subscription.Dispose();
        }

        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
        private bool _canExecute;
        private readonly Func<int, bool> _condition;
        private readonly IQuantifier _quantifier;
    }
}
