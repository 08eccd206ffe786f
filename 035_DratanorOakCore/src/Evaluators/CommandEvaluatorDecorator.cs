/*
 * Wraps an existing can-execute stream so it can be used as an ICommandEvaluator.
 */
namespace Dratanor.Oak.Core.Evaluators;

public sealed class CommandEvaluatorDecorator(IObservable<bool> canExecute) : ICommandEvaluator
{
    public IObservable<bool> CanExecute { get; } = canExecute;
}
