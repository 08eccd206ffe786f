using System;

namespace Dratanor.Oak.Core.Evaluators
{
    /// <summary>
    /// Tells whether a command can execute now, and again each time that changes.
    /// </summary>
    public interface ICommandEvaluator
    {
        IObservable<bool> CanExecute { get; }
    }
}
