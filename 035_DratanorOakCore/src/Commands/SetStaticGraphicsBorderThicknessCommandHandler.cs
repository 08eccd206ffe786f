using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Handles setting custom border thickness for static cell graphics within a <see cref="TableObject"/>.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("9E77F970-C52C-4657-8858-A06255170989")]
    [HasValidLicense]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetStaticGraphicsBorderThicknessCommand, ICommandContext>), false, "CommandHandlers")]
    public sealed class SetStaticGraphicsBorderThicknessCommandHandler : ICommandHandler<SetStaticGraphicsBorderThicknessCommand, ICommandContext>
    {
        /// <summary>
        /// Executes the static border thickness change for the specified table object.
        /// </summary>
        /// <param name="command">The command containing target key, styling target, and thickness.</param>
        /// <param name="ctx">The command context used to run the project modification process.</param>
        public void Execute(SetStaticGraphicsBorderThicknessCommand command, ICommandContext ctx)
        {
            // The thickness in points is forwarded as given; zero, negative or NaN values reach
            // the process without a check here.
            SetTableObjectStaticGraphicsBorderThicknessProcess process = new(command.Thickness, command.Target);
            // This runs a project edit on every call, with no skip for an unchanged thickness,
            // unlike the graphics handlers.
            ctx.Run(new ChangePageObjectProcess<TableObject>(command.TableObjectKey, process));
        }
    }
}
