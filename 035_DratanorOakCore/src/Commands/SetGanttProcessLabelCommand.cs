/*
 * Sets the label of one process inside a Gantt object from a text-setting operation.
 * GetPageObjectProcess chooses the Gantt-level step, GetProcess lifts it to the project through
 * the page object key, and Execute runs it on the context. Non-empty text also makes the label
 * visible, while empty text clears the label.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands
{
    public sealed record SetGanttProcessLabelCommand(PageObjectKey PageObjectKey, GanttProcessKey ProcessKey, TextContentSetOperation Value);

    [VisualizeProgress]
    [TrackMetric("5841eb14-7362-4627-a781-ad5dad5979f6")]
    [RequiredLicenseCapability(LicenseCapability.Edit)]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttProcessLabelCommand, ICommandContext>))]
    public sealed class SetGanttProcessLabelCommandHandler : ICommandHandler<SetGanttProcessLabelCommand, ICommandContext>
    {
        private IProcess<GanttObject, GanttObject> GetPageObjectProcess(SetGanttProcessLabelCommand command)
        {
            // The choice rests on the plain-text form of the content, so a null or empty string
            // takes the clearing branch below.
            if (!string.IsNullOrEmpty(command.Value.Content.ToPlainText()))
            {
                // The two steps run as one composite, in this order: the label is set first, then
                // its visibility is switched on for this process's label target.
                return CompositeProcess.Create<GanttObject>(ImmutableArray.Create<IProcess<GanttObject, GanttObject>>(
                    new SetGanttProcessLabelProcess(command.ProcessKey, command.Value),
                    new SetGanttObjectLabelVisibilityProcess(new GanttProcessLabelCustomizationTarget(command.ProcessKey), true)
                ));
            }

            // On empty input, the command's operation is not passed through. It is replaced with
            // an initial operation holding Text.Empty, and the label's visibility is left as it
            // was.
            return new SetGanttProcessLabelProcess(command.ProcessKey, TextContentSetOperation.Initial(Text.Empty));
        }

        private IProcess<Project, Project> GetProcess(SetGanttProcessLabelCommand command)
        {
            return ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, GetPageObjectProcess(command));
        }

        public void Execute(SetGanttProcessLabelCommand command, ICommandContext ctx)
        {
            ctx.Run(GetProcess(command));
        }
    }
}
