/*
 * A step is an ordered list of transitions that are applied and undone as one unit; the stack
 * creates steps and drives them through the internal methods.
 */
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.History;

public sealed class HistoryStep
{
    private readonly List<IHistoryTransition> _transitions = new();

    internal HistoryStep(int stepId)
    {
        Id = stepId;
    }

    public int Id { get; }

    internal void Progress()
    {
        foreach (var transition in _transitions)
            transition.Progress();
    }

    internal void Regress()
    {
        // Reverse order undoes later changes first: with A then B, Regress runs B then A.
        foreach (var transition in Enumerable.Reverse(_transitions))
            transition.Regress();
    }

    internal void Run(IHistoryTransition transition)
    {
        // The transition is recorded before Progress runs, so it is kept even if Progress throws.
        _transitions.Add(transition);
        transition.Progress();
    }

    public override string ToString() => $"HistoryStep {Id}";
}
