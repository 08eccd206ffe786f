/*
 * Defines a command carrying a data service key and the keys of columns to remove, plus the
 * handler that carries it out. The handler builds a column-direction DeleteDataDimensionsProcess,
 * wraps it in a ChangeDataServiceProcess paired with the command's service key, and hands the
 * combined process to the command context to run.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

public sealed class DeleteDataColumnsCommand
{
    public DeleteDataColumnsCommand(
        DataServiceKey dataServiceKey,
        ImmutableArray<DataDimensionKey> keys)
    {
        DataServiceKey = dataServiceKey;
        Keys = keys;
    }

    public DataServiceKey DataServiceKey { get; }
    public ImmutableArray<DataDimensionKey> Keys { get; }
}

/// <summary>
/// These attributes mark the handler for progress display, metric tracking, an EditData license
/// requirement and scoped auto-registration as a command handler.
/// </summary>
[VisualizeProgress]
[TrackMetric("dad094d0-6e14-42b5-aec5-4ca3449b678b")]
[RequiredLicenseCapability(LicenseCapability.EditData)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DeleteDataColumnsCommand, ICommandContext>), false, "CommandHandlers")]
public sealed class DeleteDataColumnsCommandHandler :
    ICommandHandler<DeleteDataColumnsCommand, ICommandContext>
{
    private readonly IDataBroker _dataBroker;

    public DeleteDataColumnsCommandHandler(IDataBroker dataBroker)
    {
        _dataBroker = dataBroker;
    }

    public void Execute(DeleteDataColumnsCommand command, ICommandContext ctx)
    {
        var deleteProcess = new DeleteDataDimensionsProcess(command.Keys, DimensionDirection.Column);

        // The delete step works on dimension keys only; pairing it with the service key is what
        // ties it to one data service.
        var changeDataServiceProcess = new ChangeDataServiceProcess(command.DataServiceKey, deleteProcess);

        ctx.Run(changeDataServiceProcess);
    }
}
