/*
 * Checks how command evaluators gate execution. A stateful handler runs its command only while its
 * evaluator allows it. Decorators turn observables of booleans into CanExecute streams and merge
 * them, and the quantity evaluator factory compares the number of selected page objects with a
 * required count.
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using Xunit;

namespace Dratanor.Tests.OakCore.App;

public class CommandEvaluationTests
{
    [Fact]
    public void AHandlerRunsOnlyWhileItsEvaluatorAllowsIt()
    {
        var evaluator = new SwitchEvaluator();
        var runs = 0;
        // TryExecute asks the evaluator first, runs the handler only if allowed, and reports
        // whether it ran.
        var handler = new StatefulCommandHandler(new Handler(() => runs++), evaluator);

        Assert.False(handler.TryExecute());
        evaluator.Allowed = true;
        Assert.True(handler.TryExecute());
        evaluator.Allowed = false;
        Assert.False(handler.TryExecute());

        // Only the middle call ran the handler.
        Assert.Equal(1, runs);
    }

    [Fact]
    public void AnyEvaluatorAllowsWhenOneOfItsEvaluatorsDoes()
    {
        var first = new BehaviorSubject<bool>(false);
        var values = new List<bool>();
        // The second source emits false once. The combined stream is true when either source is
        // true.
        using var subscription = new AnyEvaluatorDecorator(new CommandEvaluatorDecorator(first),
            new CommandEvaluatorDecorator(Observable.Return(false))).CanExecute.Subscribe(values.Add);

        first.OnNext(true);
        first.OnNext(true);

        // The repeated true from the first source is not emitted again, so the stream reports
        // changes only.
        Assert.Equal([false, true], values);
    }

    [Fact]
    public void ASelectionOfExactlyTheRequiredNumberOfPageObjectsAllowsTheCommand()
    {
        var selectionCount = new Subject<int>();
        var factory = new SelectedPageObjectQuantityEvaluatorFactory(new PageObjectQuantifier(selectionCount));
        // This evaluator allows the command only when exactly one page object is selected.
        var evaluator = factory.Create(Quantifier.Equal, 1);
        var values = new List<bool>();
        using var subscription = evaluator.CanExecute.Subscribe(values.Add);

        foreach (var count in new[] { 0, 1, 1, 2 })
        {
            selectionCount.OnNext(count);
        }

        // The counts 0, 1, 1 and 2 give false, true and false. The second 1 produces no new value.
        Assert.Equal([false, true, false], values);
        // The factory returns the cached evaluator for the same quantifier and count.
        Assert.Same(evaluator, factory.Create(Quantifier.Equal, 1));
    }

    private sealed class Handler(Action execute) : ICommandHandler
    {
        public void Execute() => execute();
    }

    private sealed class PageObjectQuantifier(IObservable<int> selectionCount) : IPageObjectSelectionQuantifier
    {
        public IObservable<int> SelectionCount { get; } = selectionCount;
    }

    private sealed class SwitchEvaluator : Dratanor.Oak.Core.Behavior.ICommandEvaluator
    {
        private Dratanor.Events.EventSource<Dratanor.Oak.Core.Behavior.ICommandEvaluator, EventArgs> _canExecuteChanged;

        /// <summary>
        /// Tests switch Allowed directly, and CanExecute reads it on every call.
        /// </summary>
        public bool Allowed { get; set; }

        public Dratanor.Events.IEvent<Dratanor.Oak.Core.Behavior.ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        public bool CanExecute() => Allowed;
    }
}
