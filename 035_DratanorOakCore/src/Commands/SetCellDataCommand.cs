/*
 * Writes one text value into a set of cells of a table page object and then applies label styling
 * to those cells. The handler looks up the table's result and rebuilds its tabular data with the
 * new content in every addressed cell. It then runs a composite of two page-object processes. The
 * first replaces the tabular data, using the edited copy and external sheets taken from the
 * result's data service. The second styles the same cells from the set operation. Nothing runs
 * when there is no table result for the key.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.TabularProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.WebApi.Models;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// PreserveNumberFormat defaults to false. When it is true, an entered number keeps the number
    /// format of the number already in the cell.
    /// </summary>
    public record SetCellDataCommand(PageObjectKey PageObjectKey, ImmutableHashSet<CellStructureKey> Cells, TextContentSetOperation Value, bool PreserveNumberFormat = false);

    [RequiredLicenseCapability(LicenseCapability.EditData)]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetCellDataCommand, ICommandContext>), false, "CommandHandlers", null)]
    public sealed class SetCellDataCommandHandler(IResultInspector resultInspector, IDataBroker dataBroker) : ICommandHandler<SetCellDataCommand, ICommandContext>
    {
        private readonly IResultInspector _resultInspector = resultInspector;
        private readonly IDataBroker _dataBroker = dataBroker;

        /// <summary>
        /// Each SetCell result is reassigned to data and that value is returned, so the edits build
        /// on one another. Keys that resolve to no index are skipped; for example, cells {A, B}
        /// where only A resolves change A alone.
        /// </summary>
        private static TableObjectTabular ApplyData(TableObjectTabular data, Text value, ImmutableHashSet<CellStructureKey> cells, bool preserveNumberFormat)
        {
            foreach (var key in cells)
            {
                var hasIndex = data.TryGetIndex(key, out var index);

                if (hasIndex)
                {
                    var cell = data.GetCell(index.rowStructureList, index.columnStructureList);

                    var newValue = value;

                    // The old CompositeFormat is carried over only when both the new value and the
                    // existing content are a single NumberRun. In every other case the value is
                    // written as given.
                    if (preserveNumberFormat && value.IsSingleInline(out NumberRun newNumberRun) &&
                        cell != null && cell.Content.IsSingleInline(out NumberRun oldNumberRun))
                    {

                        newValue = Text.FromInline(newNumberRun.WithNumberFormat(oldNumberRun.Number.CompositeFormat));
                    }

                    // The new ContentCell keeps the old cell's interior style, or uses
                    // InteriorStyle.Empty when there was no cell.
                    cell = new ContentCell(newValue, cell?.InteriorStyle ?? InteriorStyle.Empty);

                    data = data.SetCell(index.rowStructureList, index.columnStructureList, cell);
                }
            }

            return data;
        }

        public void Execute(SetCellDataCommand command, ICommandContext commandContext)
        {
            var pageObjectKey = command.PageObjectKey;
            var cells = command.Cells;
            var value = command.Value;

            TableObjectResult? tableObjectResult = _resultInspector.FindPageObjectResult<TableObjectResult>(pageObjectKey);

            // With no table result for the key, the command returns without running any process
            // and raises no error.
            if (tableObjectResult == null)
            {
                return;
            }

            var newTabularData = ApplyData(new TableObjectTabular(tableObjectResult), value.Content, cells, command.PreserveNumberFormat);

            // The sheets come from the result's data service and go to SetTableTabularProcess
            // together with the rebuilt data.
            var sheets = Dratanor.Oak.Core.CalcEngine.IDataBrokerExtensions.ToExternalSheets(tableObjectResult.DataService.Data);

            IProcess<Project, Project> changeProcess = new ChangePageObjectProcess<TableObject>(pageObjectKey, new SetTableTabularProcess(_dataBroker, newTabularData, sheets, null, false));
            var labelStyleProcess = new ChangePageObjectProcess<TableObject>(pageObjectKey, new SetTableCellLabelStyleProcess(cells, value));
            // The tabular data is replaced first, and then label styles are applied to the same
            // cell keys using the original set operation.
            var process = CompositeProjectProcess.Create([changeProcess, labelStyleProcess]);
            commandContext.Run(process);
        }
    }
}
