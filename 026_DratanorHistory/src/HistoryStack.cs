/*
 * Keeps a bounded, linear undo/redo history of steps, each holding the transitions run through it.
 * Run applies transitions into the current step, appending a new step first when one is due. Undo
 * and Redo move _currentIndex back or forward, regressing or re-progressing one step, and then
 * raise Jump. Every change happens under _locker, and each step's transitions execute inside a
 * reentrancy scope, so nested stack calls made while it is open throw.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Dratanor.Events;
using Dratanor.History.EventArguments;
using Dratanor.Library.Optimization;

namespace Dratanor.History;

public sealed class HistoryStack
{
    private readonly List<HistoryStep> _steps;
    private readonly Lock _locker = new();

    private readonly ReentrencyChecker
        _reentrencyChecker = new();

    /// <summary>
    /// True when the next Run must open a fresh step. Appending a step clears it and Undo sets it
    /// again, so consecutive Runs share one step until an Undo.
    /// </summary>
    private bool _autoStartStepNext = true;
    /// <summary>
    /// -1 means no step is applied; otherwise this is the index in _steps of the last applied step.
    /// </summary>
    private int _currentIndex = -1;
    private EventSource<HistoryStack, HistoryJumpEventArgs> _jump;
    private int _historySize = 50;
    private int _nextStepId = 1;
    private EventSource<HistoryStack, HistoryStepEventArgs> _newStep;

    public HistoryStack()
    {
        _steps = new List<HistoryStep>(_historySize);
    }

    public HistoryStep? CurrentStep => GetStep(_currentIndex);

    public int CurrentIndex => _currentIndex;

    public int CurrentCount => _steps.Count;

    public int HistorySize
    {
        get => _historySize;
        set
        {
            // Trimming happens before the capacity is lowered, because a List capacity below its
            // count throws.
            if (value <= 0) throw new ArgumentException("HistorySize must be greater than 0");

            lock (_locker)
            {
                _historySize = value;
                CapHistory();
                _steps.Capacity = _historySize;
            }
        }
    }

    public IEvent<HistoryStack, HistoryJumpEventArgs> Jump => _jump.Get();

    public IEvent<HistoryStack, HistoryStepEventArgs> NewStep => _newStep.Get();

    private HistoryStep AppendHistoryStep()
    {
        HistoryStep newStep;
        lock (_locker)
        {
            _autoStartStepNext = false;
            // Steps after the old position form the redo branch and are dropped. For example,
            // index 2 with 5 steps becomes 3, steps 3 and 4 are removed, and the new step lands at
            // 3.
            _currentIndex++;
            newStep = new HistoryStep(_nextStepId);
            _nextStepId++;

            while (_steps.Count > _currentIndex) _steps.RemoveAt(_currentIndex);

            _steps.Add(newStep);
            CapHistory();
            _newStep.Raise(this, new HistoryStepEventArgs(newStep));
        }

        return newStep;
    }

    private void CapHistory()
    {
        lock (_locker)
        {
            // Drops the oldest steps and shifts _currentIndex down so it stays on the same step.
            // For example, a size of 50 with 51 steps and index 50 removes step 0 and leaves index
            // 49.
            while (_steps.Count > HistorySize)
            {
                _steps.RemoveAt(0);
                if (_currentIndex >= 0) _currentIndex--;
            }
        }
    }

    private HistoryStep? GetStep(int index)
    {
        // Any index other than -1 must lie within _steps, or the list indexer throws.
        if (index == -1) return null;
        return _steps[index];
    }

    public void Redo()
    {
        lock (_locker)
        {
            if (_currentIndex < _steps.Count - 1)
            {
                int newIndex = _currentIndex + 1;
                var newHistoryStep = GetStep(newIndex);
                var oldStep = CurrentStep;
                if (newHistoryStep is not null)
                {
                    using (_reentrencyChecker.Enter())
                    {
                        newHistoryStep.Progress();
                    }

                    // The index moves only after Progress returns, so a throwing transition leaves
                    // the position unchanged.
                    _currentIndex = newIndex;
                    _jump.Raise(this, new HistoryJumpEventArgs(oldStep, newHistoryStep, JumpOperation.Redo));
                }
            }
        }
    }

    public void Run(IHistoryTransition transition)
    {
        lock (_locker)
        {
            if (_autoStartStepNext) AppendHistoryStep();

            using (_reentrencyChecker.Enter())
            {
                var currentStep = CurrentStep;
                currentStep?.Run(transition);
            }
        }
    }

    public void Run(params IEnumerable<IHistoryTransition> transitions)
    {
        lock (_locker)
        {
            if (_autoStartStepNext) AppendHistoryStep();

            using (_reentrencyChecker.Enter())
            {
                foreach (var transition in transitions) CurrentStep?.Run(transition);
            }
        }
    }

    public HistoryStep StartNewStep() => AppendHistoryStep();

    public void Undo()
    {
        lock (_locker)
        {
            if (_currentIndex != -1)
            {
                // This can reach -1 when undoing the first step, and Jump then reports a null
                // NewStep.
                int newIndex = _currentIndex - 1;
                var oldStep = CurrentStep;
                var newStep = GetStep(newIndex);
                if (oldStep is not null)
                {
                    using (_reentrencyChecker.Enter())
                    {
                        oldStep.Regress();
                    }

                    _currentIndex = newIndex;
                    // The next Run then opens a new step, which discards the redo branch, instead
                    // of adding to the step just undone.
                    _autoStartStepNext = true;
                    _jump.Raise(this, new HistoryJumpEventArgs(oldStep, newStep, JumpOperation.Undo));
                }
            }
        }
    }

    /// <summary>
    /// Enter throws if the suspend service already reports a suspension; otherwise it returns the
    /// Suspend scope, which callers dispose once the step's transitions finish.
    /// </summary>
    private sealed class ReentrencyChecker
    {
        private readonly SuspendService _suspendService = new();

        public IDisposable Enter()
        {
            if (_suspendService.IsSuspended)
                throw new InvalidOperationException(
                    "History stack can not be modified while running a transition");

            return _suspendService.Suspend();
        }
    }
}
