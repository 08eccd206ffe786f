using System.Collections.Immutable;
using System.Threading;
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DataServiceManagement;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Fetches the data of the listed data services anew, so their connections show whether new data
/// is available.
/// </summary>
public sealed record FetchDataServicesCommand(ImmutableArray<DataServiceKey> DataServiceKeys, CancellationToken CancellationToken);

[TrackMetric("5d55439a-45ed-4d33-959d-a209a6f22104")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<FetchDataServicesCommand, ICommandContext>))]
public sealed class FetchDataServicesCommandHandler : ICommandHandler<FetchDataServicesCommand, ICommandContext>
{
    private readonly IDataRequestService _dataRequestService;

    public FetchDataServicesCommandHandler(IDataRequestService dataRequestService)
    {
        _dataRequestService = dataRequestService;
    }

    /// <summary>
    /// The fetches are not awaited; the data request service reports their progress.
    /// </summary>
    public void Execute(FetchDataServicesCommand command, ICommandContext ctx)
    {
        _dataRequestService.Fetch(command.DataServiceKeys, command.CancellationToken);
    }
}
