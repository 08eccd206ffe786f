using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Defines a command to delete a legend series from a specific legend page object in the project.
/// </summary>
/// <param name="pageObjectKey">The <see cref="PageObjectKey"/> of the target legend page object that contains the legend series to be deleted.</param>
/// <param name="seriesKeys">The keys of the series to be removed from the legend.</param>
public sealed class DeleteLegendSeriesCommand(PageObjectKey pageObjectKey, ImmutableArray<SeriesKey> seriesKeys)
{
    /// <summary>
    /// Gets the <see cref="PageObjectKey"/> of the target legend page object that contains the legend series to be deleted.
    /// </summary>
    public PageObjectKey PageObjectKey { get; } = pageObjectKey;

    /// <summary>
    /// Gets the keys of the series to be removed from the legend.
    /// </summary>
    public ImmutableArray<SeriesKey> SeriesKeys { get; } = seriesKeys;
}

/// <summary>
/// Command handler to delete a legend series. 
/// </summary>
[VisualizeProgress]
[Analytics.TrackMetric("508aa46e-5ff9-4813-a1c0-2289acf08684")]
[RequiredLicenseCapability(WebApi.Models.LicenseCapability.Restructure)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DeleteLegendSeriesCommand, ICommandContext>))]
public sealed class DeleteLegendSeriesCommandHandler : ICommandHandler<DeleteLegendSeriesCommand, ICommandContext>
{
    /// <inheritdoc />
    public void Execute(DeleteLegendSeriesCommand command, ICommandContext ctx)
        => ctx.Run(
            new ChangePageObjectProcess<ChartLegendObject>(
                command.PageObjectKey,
                new DeleteLegendSeriesProcess(command.SeriesKeys)
            )
        );
}
