/*
 * Applies a SetDataOnPageObjectCommand to one page object, choosing the path by the runtime type
 * of its data. Table data goes to a table-object change process and chart data to a chart-object
 * change process. Each of these wraps a tabular process built from the injected data broker and
 * the command's other fields. The chosen process is then run through the command context.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.TabularProcesses;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetDataOnPageObjectCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetDataOnPageObjectCommandHandler : ICommandHandler<SetDataOnPageObjectCommand, ICommandContext>
{
    /// <summary>
    /// Passed unchanged into whichever tabular process Execute builds.
    /// </summary>
    private readonly IDataBroker _dataBroker;

    public SetDataOnPageObjectCommandHandler(IDataBroker DataBroker) =>
        _dataBroker = DataBroker;

    public void Execute(SetDataOnPageObjectCommand command, ICommandContext ctx)
    {
        switch (command.Data)
        {
            case TableObjectTabular tableObjectTabular:

                SetTableTabularProcess tableTabularProcess = new(_dataBroker, tableObjectTabular, command.ExternalSheets, command.PreviousData, command.ShouldRecalculate);

                // Wraps the table process so it is applied to the page object found by the
                // command's key.
                ChangePageObjectProcess<TableObject> process = new(command.PageObjectKey, tableTabularProcess);

                ctx.Run(process);
                break;

            case ChartObjectTabular chartObjectTabular:

                SetChartTabularProcess chartTabularProcess = new(_dataBroker, chartObjectTabular, command.ExternalSheets, command.PreviousData, command.ShouldRecalculate);

                ChangePageObjectProcess<ChartObject> chartProcess = new(command.PageObjectKey, chartTabularProcess);

                ctx.Run(chartProcess);

                break;

            default:
                // Any other ITabularData type throws here, so no process is run for it.
                throw new InvalidOperationException($"Unsupported ITabularData: {command.Data}");
        }

    }
}
