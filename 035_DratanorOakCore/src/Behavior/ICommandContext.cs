namespace Dratanor.Oak.Core.Behavior
{
    using Dratanor.History;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Processes;
    using System;
    using System.Collections.Immutable;
    using System.Threading.Tasks;

    /// <summary>
    /// A dependency container for commands that expande the possibilities of its
    /// way of acting on top of just implementing its handler requirements.
    /// 
    /// A command can demand a ICommandContext instance upon execution of its
    /// main logic.
    /// </summary>
    public interface ICommandContext
    {
        /// <summary>
        /// Context that enables a command to execute other commands inside its execution logic.
        /// </summary>
        IStatefulCommandHandlerContainer Commands { get; }

        /// <summary>
        /// A dictionary container that carries data important to assist tracing and tracking command executions
        /// </summary>
        ImmutableDictionary<string, string> Data { get; }

        /// <summary>
        /// Makes sure a history step exists so following changes can be undone together.
        /// </summary>
        void EnsureHistoryStep();

        /// <summary>
        /// Runs a nested command from inside the current one.
        /// </summary>
        Task ExecuteAsync<TCommand>(TCommand command);

        void Execute<TCommand>(TCommand command);

        /// <summary>
        /// Records a change as a progress action and its matching regress action for undo.
        /// </summary>
        void Run(Action progress, Action regress);

        void Run(IHistoryTransition transition);

        void Run(IProcess<Project, Project> process);

        void Run(IProcess<ProjectResult, Project> process);

        void Run(ISelectionProcess selectionProcess);

        /// <summary>
        /// Adds a key/value pair to Data for tracing this execution.
        /// </summary>
        void TrackData(string key, string value);
    }
}
