/*
 * Gives the commands of the PowerPoint adapter their context. Every change a command makes goes
 * through one of the Run overloads. These overloads wrap actions, project processes or selection
 * processes in history transitions and pass them to the shared HistoryStack. Nested commands are
 * baked with this same instance, so they share its history-step flag and its Data. A project
 * process is resolved against the project pipeline's LastResult at the moment Run is called, and
 * only the resolved value is wrapped.
 */
using System;
using System.Collections.Immutable;
using System.Threading.Tasks;
using Dratanor.Foundation;
using Dratanor.History;
using Dratanor.History.Transitions;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.History;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class PowerPointCommandContext : ICommandContext
    {
        /// <summary>
        /// StartNewStep is called only when CompareExchangeTo(true) returns false.
        /// EnsureHistoryStep and Run(IHistoryTransition) both test this flag, and nothing here
        /// resets it, so once it reads true, later transitions from this context and its nested
        /// commands open no further step.
        /// </summary>
        private readonly InterlockedBoolean _hasStartedStep = new InterlockedBoolean(false);
        private readonly HistoryStack _historyStack;
        private readonly IInnerCommandContainer _innerCommands;
        private readonly IProjectPipeline _projectPipeline;
        private readonly ISelectionPipeline _selectionPipeline;

        public PowerPointCommandContext(
            ISelectionPipeline selectionPipeline,
            IProjectPipeline projectPipeline,
            HistoryStack historyStack,
            IInnerCommandContainer innerCommands)
        {
            _selectionPipeline = selectionPipeline;
            _projectPipeline = projectPipeline;
            _historyStack = historyStack;
            _innerCommands = innerCommands;
            Commands = innerCommands;
        }

        public IStatefulCommandHandlerContainer Commands { get; }

        /// <summary>
        /// What the running command recorded to trace its execution.
        /// </summary>
        public ImmutableDictionary<string, string> Data { get; private set; } = ImmutableDictionary<string, string>.Empty;

        public void EnsureHistoryStep()
        {
            if (!_hasStartedStep.CompareExchangeTo(true)) _historyStack.StartNewStep();
        }

        public void Execute<TCommand>(TCommand command)
        {
            // Passing this as the context sends the nested command's Run and TrackData calls
            // through this instance.
            _innerCommands.BakeInner(command, this).Execute();
        }

        /// <summary>
        /// Runs the nested command in this context, as Execute does, and reports it done.
        /// </summary>
        public Task ExecuteAsync<TCommand>(TCommand command)
        {
            // This runs synchronously, so any exception is thrown from this call rather than
            // carried in the returned Task.
            Execute(command);
            return Task.CompletedTask;
        }

        public void TrackData(string key, string value)
        {
            // SetItem replaces the value of an existing key, so the last call for a key wins. Each
            // call swaps in a new immutable dictionary, which leaves earlier snapshots of Data
            // unchanged.
            Data = Data.SetItem(key, value);
        }

        public void Run(Action progress, Action regress)
        {
            Run(new HistoryTransition(progress, regress));
        }

        public void Run(IHistoryTransition transition)
        {
            if (!_hasStartedStep.CompareExchangeTo(true)) _historyStack.StartNewStep();

            _historyStack.Run(transition);
        }

        public void Run(IProcess<Project, Project> process)
        {
            // This overload hands the process only LastResult.Project, while the ProjectResult
            // overload below hands it the whole LastResult.
            var result = _projectPipeline.LastResult.Project;
            var resolved = process.Resolve(result);
            Run(new ProjectHistoryTransition(_projectPipeline, resolved));
        }

        public void Run(IProcess<ProjectResult, Project> process)
        {
            var result = _projectPipeline.LastResult;
            var resolved = process.Resolve(result);
            Run(new ProjectHistoryTransition(_projectPipeline, resolved));
        }

        public void Run(ISelectionProcess selectionProcess)
        {
            Run(new SelectionHistoryTransition(_selectionPipeline, selectionProcess));
        }
    }
}
