using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Handles setting custom font sizes for static cell styling within a <see cref="TableObject"/>.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("45a1aa8d-7683-480a-b1e2-6e496738308d")]
    [RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
    [HasValidLicense]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetStaticFontSizeCommand, ICommandContext>), false, "CommandHandlers")]
    public class SetStaticFontSizeCommandHandler : ICommandHandler<SetStaticFontSizeCommand, ICommandContext>
    {
        /// <summary>
        /// Executes the font size change for the specified static styling target.
        /// </summary>
        /// <param name="command">The command containing the font size, table key, and styling target.</param>
        /// <param name="ctx">The command context used to run the project modification process.</param>
        public void Execute(SetStaticFontSizeCommand command, ICommandContext ctx)
        {
            // The size is passed through unchecked; this handler applies no range or sign rule to
            // the value in points.
            SetTableObjectStaticFontSizeProcess process = new(command.FontSize, command.Target);
            // This always runs a project edit, so setting the same size again still produces a
            // change. The handler attribute requires exactly one selected page object.
            ctx.Run(new ChangePageObjectProcess<TableObject>(command.TableObjectKey, process));
        }
    }
}
