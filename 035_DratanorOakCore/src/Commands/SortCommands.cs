/*
 * Three command handlers sort the selected table or chart, using the selection pipeline's last
 * result as their only input. Each handler checks its precondition and returns silently when it
 * fails: exactly one selected table column, exactly one selected table row, or a single chart
 * selection with a single plot definition. The handler then wraps the selected object in a tabular
 * view, derives a sorted copy from it, and builds a Set…TabularProcess from the broker, the sorted
 * and original tabulars, the external sheets and a recalculation flag. That process runs through
 * the context inside a ChangePageObjectProcess aimed at the selected object's key.
 */
using System.Linq;
using Dratanor.Analytics;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Processes.TabularProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands
{
    public sealed record SortBySelectedColumnCommand(SortingDirection SortingDirection);

    [VisualizeProgress]
    [TrackMetric("879ead34-bb55-4830-91ba-72609032ce85")]
    [RequiredLicenseCapability(LicenseCapability.Restructure)]
    [CanSortSelectedColumn]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SortBySelectedColumnCommand, ICommandContext>), false, "CommandHandlers", null)]
    public sealed class SortBySelectedColumnCommandHandler(
        ISelectionPipeline SelectionPipeline,
        IDataBroker DataBroker) : ICommandHandler<SortBySelectedColumnCommand, ICommandContext>
    {
        public void Execute(SortBySelectedColumnCommand command, ICommandContext ctx)
        {
            // The selection is narrowed to a table selection; the HasValue check below ends the
            // command when this yields no value.
            var selection = SelectionPipeline.LastResult.PageObjectSelections.MaybeExclusive().As<TableObjectSelectionResult>();

            if (!selection.HasValue)
                return;

            var selectedColumnKeys = selection.Value.SelectionTable.SelectedColumnKeysSet;
            // The sort needs exactly one column; with none or with two selected columns the method
            // returns and no process runs.
            if (selectedColumnKeys.Count != 1)
                return;

            var selectedColumnKey = selectedColumnKeys.First();

            // The selection holds structure keys, but sorting uses the column's data key; First
            // throws if no column in the structure has the selected key.
            var selectedDataColumn = selection.Value.TableObjectResult.Structure.AllColumns.First(x => x.StructureKey == selectedColumnKey).DataKey;

            var sortingDirection = command.SortingDirection;

            // The original tabular is both the sort source and an argument to the process, next to
            // the sorted copy.
            var original = new TableObjectTabular(selection.Value.TableObjectResult);
            var sorted = original.SortByColumns(selectedDataColumn, sortingDirection);

            var pageObjectKey = selection.Value.PageObjectKey;
            // External sheets are read from the table's own data service and passed to the
            // process.
            var externalSheets = selection.Value.TableObjectResult.DataService.Data.ToExternalSheets();

            var process = new SetTableTabularProcess(
                DataBroker,
                sorted,
                externalSheets,
                original,
                ShouldRecalculate: true);

            // The table change runs through the context, scoped to the selected page object's key.
            ctx.Run(new ChangePageObjectProcess<TableObject>(pageObjectKey, process));
        }
    }

    public sealed record SortBySelectedRowCommand(SortingDirection SortingDirection);

    [VisualizeProgress]
    [TrackMetric("e8655772-348d-4596-8564-1913630ce4cd")]
    [RequiredLicenseCapability(LicenseCapability.Restructure)]
    [CanSortSelectedRow]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SortBySelectedRowCommand, ICommandContext>), false, "CommandHandlers", null)]
    public sealed class SortBySelectedRowCommandHandler(
        ISelectionPipeline SelectionPipeline,
        IDataBroker DataBroker) : ICommandHandler<SortBySelectedRowCommand, ICommandContext>
    {
        public void Execute(SortBySelectedRowCommand command, ICommandContext ctx)
        {
            var selection = SelectionPipeline.LastResult.PageObjectSelections.MaybeExclusive().As<TableObjectSelectionResult>();

            if (!selection.HasValue)
                return;

            var selectedRowKeys = selection.Value.SelectionTable.SelectedRowKeysSet;
            // The row sort needs exactly one selected row; any other count leaves the table
            // unchanged.
            if (selectedRowKeys.Count != 1)
                return;

            var selectedRowKey = selectedRowKeys.First();

            // The selected row's structure key is mapped to its data key, and First throws when no
            // row matches.
            var selectedDataRow = selection.Value.TableObjectResult.Structure.AllRows.First(x => x.StructureKey == selectedRowKey).DataKey;

            var sortingDirection = command.SortingDirection;

            var original = new TableObjectTabular(selection.Value.TableObjectResult);
            // Rows are sorted by their values in the one selected row, mirroring the column
            // handler above.
            var sorted = original.SortByRows(selectedDataRow, sortingDirection);

            var pageObjectKey = selection.Value.PageObjectKey;
            var externalSheets = selection.Value.TableObjectResult.DataService.Data.ToExternalSheets();

            var process = new SetTableTabularProcess(
                DataBroker,
                sorted,
                externalSheets,
                original,
                ShouldRecalculate: true);

            ctx.Run(new ChangePageObjectProcess<TableObject>(pageObjectKey, process));
        }
    }

    public sealed record SortChartCommand(
        SortingType SortingType,
        SortingDirection SortingDirection,
        SortBySpecial SortBySpecial = SortBySpecial.None);

    [VisualizeProgress]
    [TrackMetric("ef58ca2c-9da6-4f7e-86bb-f07b05e31c4c")]
    [RequiredLicenseCapability(LicenseCapability.Restructure)]
    [CanSortSelectedChartByCategory]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SortChartCommand, ICommandContext>), false, "CommandHandlers", null)]
    public sealed class SortChartCommandHandler(
        ISelectionPipeline SelectionPipeline,
        IDataBroker DataBroker) : ICommandHandler<SortChartCommand, ICommandContext>
    {
        public void Execute(SortChartCommand command, ICommandContext ctx)
        {
            // Only chart selections are kept; a null result ends the command.
            var chart = SelectionPipeline
                .LastResult
                .PageObjectSelections
                .OfType<ChartObjectSelectionResult>()
                .ExclusiveOrDefault();
            if (chart == null)
                return;

            // A chart is sorted only when it has a single plot definition; otherwise the method
            // returns.
            var plotDefinition = chart.ChartObjectResult.PlotDefinitions.ExclusiveOrDefault();
            if (plotDefinition == null)
                return;

            var definition = plotDefinition.PlotDefinition;
            var chartResult = chart.ChartObjectResult;
            var original = new ChartObjectTabular(chartResult);

            // Pie plots sort their series, and every other plot type sorts its categories. The pie
            // branch always passes SortBySpecial.None, so the command's SortBySpecial value has an
            // effect only on category sorting.
            ChartObjectTabular sorted = definition is PiePlotDefinition
                ? original.WithSeriesSortingDefinition(new ChartSortingDefinition(
                    command.SortingType,
                    command.SortingDirection,
                    SortBySpecial.None))
                : original.WithCategoriesSortingDefinition(new ChartSortingDefinition(
                    command.SortingType,
                    command.SortingDirection,
                    command.SortBySpecial));

            var externalSheets = chartResult.DataService.Data.ToExternalSheets();

            var process = new SetChartTabularProcess(
                DataBroker,
                sorted,
                externalSheets,
                original,
                ShouldRecalculate: true);

            // The key comes from the chart result's ChartObject, not from the selection record.
            var pageObjectKey = chartResult.ChartObject.Key;
            ctx.Run(new ChangePageObjectProcess<ChartObject>(pageObjectKey, process));
        }
    }
}
