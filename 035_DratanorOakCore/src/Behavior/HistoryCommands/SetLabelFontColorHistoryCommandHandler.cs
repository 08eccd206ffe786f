/*
 * Sets a label font color. The color's channels are copied into a ColorPointer, and the font color
 * process for the command's target is applied to the plot definition with the given key.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
    using Dratanor.Oak.Core.Processes.ProjectProcesses;

    public sealed class SetLabelFontColorHistoryCommandHandler : IHistoryCommandHandler<SetLabelFontColorHistoryCommand>
    {
        public void Execute(SetLabelFontColorHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetLabelFontColorProcess(Theming.ColorPointer.FromArgb(command.Color.A, command.Color.R, command.Color.G, command.Color.B), command.Target)));
        }
    }
}
