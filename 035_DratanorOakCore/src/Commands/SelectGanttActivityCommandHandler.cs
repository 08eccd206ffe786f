/*
 * Selects a Gantt activity by building a selection process from the command's page object,
 * activity key and selection mode, resolving it against the pipeline's last result, and pushing
 * the resolved selection onto the pipeline.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Commands
{
    [VisualizeProgress]
    [TrackMetric("643e1b59-8cc1-4e74-8f49-1b8306fc8590")]
    public sealed class SelectGanttActivityCommandHandler :
        ICommandHandler<SelectGanttActivityCommand, ICommandContext>
    {
        private readonly ISelectionPipeline _selectionPipeline;

        public SelectGanttActivityCommandHandler(ISelectionPipeline selectionPipeline)
        {
            _selectionPipeline = selectionPipeline;
        }

        public void Execute(SelectGanttActivityCommand command, ICommandContext ctx)
        {
            var pageObjectProcess = new GanttActivitySelectionProcess(
                                        command.PageObjectKey,
                                        command.ActivityKey,
                                        command.SelectionMode);
            // LastResult is read before Push runs, so the process resolves against the selection
            // that was in place before this one.
            _selectionPipeline.Push(pageObjectProcess.Resolve(_selectionPipeline.LastResult));
        }
    }
}
