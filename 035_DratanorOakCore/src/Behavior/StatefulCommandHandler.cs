using System.Reactive.Linq;
using Dratanor.Oak.Core.Evaluators;

namespace Dratanor.Oak.Core.Behavior;

/// <summary>
/// A baked command handler together with the evaluator that tells whether it may run now.
/// </summary>
public sealed class StatefulCommandHandler : IStatefulCommandHandler
{
    private readonly ICommandEvaluator _evaluator;
    private readonly ICommandHandler _handler;

    public StatefulCommandHandler(ICommandHandler handler, ICommandEvaluator evaluator)
    {
        _handler = handler ?? throw new ArgumentNullException(nameof(handler));
        _evaluator = evaluator ?? throw new ArgumentNullException(nameof(evaluator));
    }

    public IObservable<bool> CanExecute => _evaluator.CanExecute;

    public void Execute() => _handler.Execute();

    /// <summary>
    /// Runs the handler only when the evaluator currently allows it. Evaluators report their
    /// present state on subscription, so that first value is the one read here.
    /// </summary>
    public bool TryExecute()
    {
        var canExecute = false;
        using (_evaluator.CanExecute.Take(1).Subscribe(x => canExecute = x))
        {
        }

        if (!canExecute)
        {
            return false;
        }

        Execute();
        return true;
    }
}
