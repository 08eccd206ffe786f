/*
 * Each test gets its own HistoryStack, because xUnit builds a new instance of the class for every
 * test. The constructor turns the stack's Jump and NewStep events into text lines in _log, so
 * tests can check both the resulting state and the order of notifications. A transition pairs a do
 * action with an undo action. Run executes transitions into the current step, and StartNewStep
 * closes that step so the next Run begins another one.
 */
using Dratanor.Events;
using Dratanor.History;
using Dratanor.History.EventArguments;
using Dratanor.History.Transitions;
using Xunit;

namespace Dratanor.Tests.History;

public class HistoryStackTests
{
    private readonly HistoryStack _history = new();
    private readonly List<string> _log = [];
    private EventListener _listener;

    public HistoryStackTests()
    {
        // Each jump is logged as operation, old step id and new step id. A missing step prints as
        // nothing, so "Undo 1 " means a jump from step 1 to no step at all.
        _listener.SubscribeStrong<HistoryStack, HistoryJumpEventArgs>(_history.Jump, (_, a) => _log.Add($"{a.Operation} {a.OldStep?.Id} {a.NewStep?.Id}"));
        _listener.SubscribeStrong<HistoryStack, HistoryStepEventArgs>(_history.NewStep, (_, a) => _log.Add($"step {a.Step.Id}"));
    }

    /// <summary>
    /// The undo removes the value the do action added, so undoing and redoing the transition moves
    /// the list between states.
    /// </summary>
    private IHistoryTransition Add(List<int> list, int value) => new HistoryTransition(() => list.Add(value), () => list.Remove(value));

    [Fact]
    public void ACommandIsUndoneAndRedone()
    {
        var values = new List<int>();
        _history.Run(Add(values, 1));

        _history.Undo();
        Assert.Empty(values);
        _history.Redo();

        Assert.Equal([1], values);
        // The Run raises NewStep for step 1. Undo then jumps from step 1 to no step, and Redo
        // jumps back from no step to step 1.
        Assert.Equal(["step 1", "Undo 1 ", "Redo  1"], _log);
    }

    [Fact]
    public void OneRunIsOneStepUndoneInReverseOrder()
    {
        var order = new List<string>();
        _history.Run(new HistoryTransition(() => order.Add("do a"), () => order.Add("undo a")),
                     new HistoryTransition(() => order.Add("do b"), () => order.Add("undo b")));

        _history.Undo();

        // Both transitions of a single Run belong to one step, and Undo replays their undo actions
        // last to first.
        Assert.Equal(["do a", "do b", "undo b", "undo a"], order);
        // -1 means that no step is current: the stack is back at its start.
        Assert.Equal(-1, _history.CurrentIndex);
    }

    [Fact]
    public void ARunAfterAnUndoStartsAFreshStepAndDropsTheRedo()
    {
        var values = new List<int>();
        _history.Run(Add(values, 1));
        // Without this call the second Run would join step 1, and the Undo below would remove both
        // values.
        _history.StartNewStep();
        _history.Run(Add(values, 2));
        _history.Undo();

        // Running after the Undo starts a fresh step holding 3 and discards the undone step
        // holding 2. Redo then has nothing to redo, so values stay [1, 3] over two steps.
        _history.Run(Add(values, 3));
        _history.Redo();

        Assert.Equal([1, 3], values);
        Assert.Equal(2, _history.CurrentCount);
    }

    [Fact]
    public void TheOldestStepsAreDroppedBeyondTheHistorySize()
    {
        var values = new List<int>();
        // With a size of 2, the three steps below keep only the last two. The step that added 1 is
        // dropped and can no longer be undone.
        _history.HistorySize = 2;
        for (int i = 1; i <= 3; i++)
        {
            _history.StartNewStep();
            _history.Run(Add(values, i));
        }

        _history.Undo();
        _history.Undo();
        // Only two steps remain, so the third Undo changes nothing and 1 stays in the list.
        _history.Undo();

        Assert.Equal([1], values);
        Assert.Throws<ArgumentException>(() => _history.HistorySize = 0);
    }

    [Fact]
    public void AFailingUndoKeepsTheStepAndHistoryWorkFromATransitionThrows()
    {
        _history.Run(new HistoryTransition(() => { }, () => throw new InvalidOperationException("cannot undo")));
        Assert.Throws<InvalidOperationException>(_history.Undo);
        // The failing undo leaves the stack on step 0, so the step is still there to retry.
        Assert.Equal(0, _history.CurrentIndex);

        // This transition's do action calls Run on the same stack while that stack is already
        // running it. Run refuses this with an InvalidOperationException.
        var reentering = new HistoryTransition(() => _history.Run(new HistoryTransition(() => { }, () => { })), () => { });
        var error = Assert.Throws<InvalidOperationException>(() => _history.Run(reentering));
        Assert.Contains("while running a transition", error.Message);
    }
}
