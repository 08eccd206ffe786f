/*
 * Moves table rows in a table page object to a position relative to a target row. The handler
 * looks up the page object's result and returns without changes if it is missing or not a table.
 * It wraps the table and its data source's data in a tabular model and derives a moved copy from
 * it. The new and old models then go to a set-tabular process, which runs inside a page-object
 * change process.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.TabularProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Tables.Dimensions;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.DocumentModel;
using Ordering = Dratanor.Oak.Core.Tables.Dimensions.Ordering;

namespace Dratanor.Oak.Core.Commands;

public sealed record MoveRowsCommand(PageObjectKey PageObjectKey, ImmutableHashSet<StructureDimensionKey> FromIndices, StructureDimensionKey ToIndex, Ordering Ordering);

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<MoveRowsCommand, ICommandContext>))]
[RequiredLicenseCapability(LicenseCapability.Manipulation)]
public sealed class MoveRowsCommandHandler : ICommandHandler<MoveRowsCommand, ICommandContext>
{
    private IResultInspector ResultInspector;
    private IDataBroker DataBroker;

    public MoveRowsCommandHandler(IResultInspector ResultInspector, IDataBroker DataBroker)
    {
        this.ResultInspector = ResultInspector;
        this.DataBroker = DataBroker;
    }

    public void Execute(MoveRowsCommand command, ICommandContext ctx)
    {
        var pageObjectResult = ResultInspector.FindPageObjectResult(command.PageObjectKey);
        if (pageObjectResult is null) return;

        if (pageObjectResult.PageObject is not TableObject tableObject) return;

        // tableData is null when no data-service result exists for the source key, and it is
        // passed on unchanged in that case.
        var tableData = ResultInspector.FindDataServiceResult(tableObject.DataSourceKey)?.Data;

        // The flag given to WithMovedRows is true exactly when Ordering equals After; every other
        // ordering gives false.
        bool before = command.Ordering == Ordering.After;

        var tableObjectModel = new TableObjectTabular(tableObject, tableData);

        var newTableObjectModel = tableObjectModel.WithMovedRows(command.FromIndices, command.ToIndex, before);

        var externalSheets = tableData.ToExternalSheets();

        var process = new SetTableTabularProcess(DataBroker, newTableObjectModel, externalSheets, tableObjectModel, false);

        ctx.Run(new ChangePageObjectProcess<TableObject>(command.PageObjectKey, process));
    }
}
