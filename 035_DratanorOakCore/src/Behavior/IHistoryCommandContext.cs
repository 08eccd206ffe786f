/*
 * Context given to history command handlers: EnsureHistoryStep, plus Run overloads for a
 * progress/regress action pair, a history transition, project processes, Project-to-Project
 * processes and selection processes.
 */
namespace Dratanor.Oak.Core.Behavior
{
    using Dratanor.History;
    using Dratanor.Oak.Core.Processes;

    public interface IHistoryCommandContext
    {
        void EnsureHistoryStep();

        void Run(System.Action progress, System.Action regress);

        void Run(IHistoryTransition transition);

        void Run(IProjectProcess projectProcess);

        void Run(IProcess<DocumentModel.Project, DocumentModel.Project> process);

        void Run(ISelectionProcess selectionProcess);
    }
}
