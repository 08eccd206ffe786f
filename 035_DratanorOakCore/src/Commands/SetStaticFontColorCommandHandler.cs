using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Handles setting custom font colors for static cell styling within a <see cref="TableObject"/>.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("e2eb931c-7ef3-4dc8-9ad2-b74380867097")]
    [HasValidLicense]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetStaticFontColorCommand, ICommandContext>), false, "CommandHandlers")]
    public class SetStaticFontColorCommandHandler : ICommandHandler<SetStaticFontColorCommand, ICommandContext>
    {
        /// <summary>
        /// Executes the font color change for the specified static styling target.
        /// </summary>
        /// <param name="command">The command containing table key, font color, and styling target.</param>
        /// <param name="ctx">The command context used to run the project modification process.</param>
        public void Execute(SetStaticFontColorCommand command, ICommandContext ctx)
        {
            // The process carries only the colour and target; the table itself is resolved by key
            // inside the page-object change, so no existence check is made here.
            SetTableObjectStaticFontColorProcess process = new (command.FontColor, command.Target);
            // Unlike the graphics handlers, this always runs a project edit, even when the colour
            // already matches.
            ctx.Run(new ChangePageObjectProcess<TableObject>(command.TableObjectKey, process));
        }
    }
}
