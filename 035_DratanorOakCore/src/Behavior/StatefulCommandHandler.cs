using Dratanor.Events;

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

    public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _evaluator.CanExecuteChanged;

    public bool CanExecute() => _evaluator.CanExecute();

    public void Execute() => _handler.Execute();

    /// <summary>
    /// Runs the handler only when the evaluator currently allows it.
    /// </summary>
    public bool TryExecute()
    {
        if (!CanExecute())
        {
            return false;
        }

        Execute();
        return true;
    }
}
