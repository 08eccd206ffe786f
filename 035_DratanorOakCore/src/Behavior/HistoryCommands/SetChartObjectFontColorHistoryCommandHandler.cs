/*
 * Sets a chart object's font color. The color's alpha, red, green and blue channels are copied
 * into a ColorPointer, and the font color process is applied to the ChartObject with the command's
 * key.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using Behavior.Processes;

    using DocumentModel;

    using Dratanor.Oak.Core.Processes.ProjectProcesses;

    public sealed class SetChartObjectFontColorHistoryCommandHandler : IHistoryCommandHandler<SetChartObjectFontColorHistoryCommand>
    {
        public void Execute(SetChartObjectFontColorHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new ChangePageObjectProcess<ChartObject>(command.PageObjectKey, new SetChartObjectFontColorProcess(Theming.ColorPointer.FromArgb(command.Color.A, command.Color.R, command.Color.G, command.Color.B))));
        }
    }
}
