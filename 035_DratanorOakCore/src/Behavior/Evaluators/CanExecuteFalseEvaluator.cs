/*
 * Command evaluator whose answer is always false; nothing in the class ever raises
 * CanExecuteChanged, since the answer cannot change.
 */
using Dratanor.Events;
using System;

namespace Dratanor.Oak.Core.Behavior.Evaluators
{
    public sealed class CanExecuteFalseEvaluator : ICommandEvaluator
    {
        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        public bool CanExecute()
        {
            return false;
        }
    }
}
