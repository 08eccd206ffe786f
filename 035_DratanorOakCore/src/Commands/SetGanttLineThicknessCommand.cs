/*
 * Applies a line thickness to one customization target of a Gantt page object. It wraps a
 * thickness process in a Gantt page object change keyed by the command's PageObjectKey and runs
 * that through the command context.
 */
using Dratanor.Analytics;

using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;
using Dratanor.Data.Infrastructure;


namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// LineThickness is passed on unchanged; no range or sign check happens at this layer.
    /// </summary>
    public sealed record SetGanttLineThicknessCommand(
        PageObjectKey PageObjectKey,
        IStaticCustomizationTarget Target,
        double LineThickness);

    [VisualizeProgress]
    [TrackMetric("{17F5AF1D-7E43-473F-A6D3-B54A05C4A3F2}")]
    [RequiredLicenseCapability(LicenseCapability.Edit)]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttLineThicknessCommand, ICommandContext>), false, "CommandHandlers", null)]
    public sealed class SetGanttLineThicknessCommandHandler
        : ICommandHandler<SetGanttLineThicknessCommand, ICommandContext>
    {
        /// <summary>
        /// Builds the whole process first and then hands it to the context in a single Run call.
        /// </summary>
        public void Execute(
            SetGanttLineThicknessCommand command,
            ICommandContext commandContext)
        {
            var process = ChangePageObjectProcess.Create<GanttObject>(
                command.PageObjectKey,
                new SetGanttObjectLineThicknessProcess(command.Target, command.LineThickness));

            commandContext.Run(process);
        }
    }
}
