using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Handles setting custom border color for static cell graphics within a <see cref="TableObject"/>.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("96BC8999-97BC-4C44-A7DC-70981A336115")]
    [HasValidLicense]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetStaticGraphicsBorderColorCommand, ICommandContext>), false, "CommandHandlers")]
    public sealed class SetStaticGraphicsBorderColorCommandHandler : ICommandHandler<SetStaticGraphicsBorderColorCommand, ICommandContext>
    {
        /// <summary>
        /// Executes the static border color change for the specified table object.
        /// </summary>
        /// <param name="command">The command containing target key, styling target, and color.</param>
        /// <param name="ctx">The command context used to run the project modification process.</param>
        public void Execute(SetStaticGraphicsBorderColorCommand command, ICommandContext ctx)
        {
            // Color is a record property with no null guard, unlike the target checks in the
            // class-based commands.
            SetTableObjectStaticGraphicsBorderColorProcess process = new(command.Color, command.Target);
            // No comparison with the current border colour is made here, so an unchanged colour
            // still runs a project edit through the page-object process.
            ctx.Run(new ChangePageObjectProcess<TableObject>(command.TableObjectKey, process));
        }
    }
}
