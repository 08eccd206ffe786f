/*
 * Moves table columns by building a tabular view of a table page object and its data, then
 * producing a copy with the columns moved. It runs a SetTableTabularProcess wrapped in a
 * ChangePageObjectProcess for that page object. A missing result, or a page object that is not a
 * TableObject, ends the command with no change.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.TabularProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
namespace Dratanor.Oak.Core.Commands;

[RequiredLicenseCapability(LicenseCapability.Manipulation)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<MoveColumnsCommand, ICommandContext>))]
public sealed class MoveColumnsCommandHandler : ICommandHandler<MoveColumnsCommand, ICommandContext>
{
  private readonly IResultInspector _resultInspector;
  private readonly IDataBroker _dataBroker;

  public MoveColumnsCommandHandler(
    IResultInspector ResultInspector,
    IDataBroker DataBroker)
  {
    _resultInspector = ResultInspector;
    _dataBroker = DataBroker;
  }

  public void Execute(MoveColumnsCommand command, ICommandContext ctx)
  {
    // Resolve result
    var result = _resultInspector.FindPageObjectResult(command.PageObjectKey);

    if (result is null)
    {
      return;
    }

    // Retrive result and data
    if (result.PageObject is not TableObject table)
    {
      return;
    }

    var currentDataService = _resultInspector.FindDataServiceResult(table.DataSourceKey);
    var currentData = currentDataService?.Data;

    // Only Ordering.After sets this to true; every other value is passed on as not-after.
    bool after = command.Ordering == Tables.Dimensions.Ordering.After;

    // External sheets
    var tabularTable = new TableObjectTabular(table, currentData);
    // The process below gets both the original tabular view and the moved copy.
    var movedTabularTable = tabularTable.WithMovedColumns(command.FromIndices, command.ToIndex, after);
    var externalSheets = currentData.ToExternalSheets();

    // Process
    var tabularProcess = new SetTableTabularProcess(
        _dataBroker,
        movedTabularTable,
        externalSheets,
        tabularTable,
        false);

    // The wrapper ties the tabular change to the page object with the command's key.
    var process = new ChangePageObjectProcess<TableObject>(
        command.PageObjectKey,
        tabularProcess);

    ctx.Run(process);
  }
}
