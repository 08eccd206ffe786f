/*
 * Adapts a pair of delegates to a transition, calling the first on Progress and the second on
 * Regress.
 */
using System;

namespace Dratanor.History.Transitions;

public class HistoryTransition : IHistoryTransition
{
    private readonly Action _progress;
    private readonly Action _regress;

    public HistoryTransition(Action progress, Action regress)
    {
        // Null delegates fail at construction rather than at a later undo or redo.
        _progress = progress ?? throw new ArgumentNullException(nameof(progress));
        _regress = regress ?? throw new ArgumentNullException(nameof(regress));
    }

    public void Progress() => _progress();

    public void Regress() => _regress();
}
