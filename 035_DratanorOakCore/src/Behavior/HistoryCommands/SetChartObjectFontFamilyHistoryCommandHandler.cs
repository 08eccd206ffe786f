/*
 * Sets a chart object's font family. The font key first goes through
 * FontFamilyKeyMigrator.Migrate, and the font family process is then applied to the ChartObject
 * with the command's key.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using Behavior.Processes;

    using DocumentModel;

    using Dratanor.Oak.Core.Processes.ProjectProcesses;

    public sealed class SetChartObjectFontFamilyHistoryCommandHandler : IHistoryCommandHandler<SetChartObjectFontFamilyHistoryCommand>
    {
        public void Execute(SetChartObjectFontFamilyHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new ChangePageObjectProcess<ChartObject>(command.PageObjectKey, new SetChartObjectFontFamilyProcess(Migrators.FontFamilyKeyMigrator.Migrate(command.FontKey))));
        }
    }
}
