using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Command handler to add a connector (either by removing a deleted one, or adding a new custom one).
/// </summary>
[VisualizeProgress]
[TrackMetric("09B1A4CC-EE24-4A87-A2BD-49B828861237")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
public sealed class WaterfallAddConnectorCommandHandler : ICommandHandler<WaterfallAddConnectorCommand, ICommandContext>
{
    /// <summary>
    /// Command handler for <see cref="WaterfallAddConnectorCommand"/>.
    /// </summary>
    /// <param name="resultInspector">Used to locate the ChartObjectResult.</param>
    public WaterfallAddConnectorCommandHandler(IResultInspector resultInspector)
    {
        _resultInspector = resultInspector;
    }

    private readonly IResultInspector _resultInspector;

    /// <inheritdoc />
    public void Execute(WaterfallAddConnectorCommand command, ICommandContext commandContext)
    {
        // Both lookups end the command silently: no page object result, or a chart whose plot is
        // not a waterfall, leaves the document unchanged.
        var chartObject = _resultInspector.FindPageObjectResult<ChartObjectResult>(command.PageObjectKey);

        if (chartObject is null)
        {
            return;
        }

        var waterfallDefinition = chartObject.ChartObject.Structure.PlotDefinition as WaterfallFlexPlotDefinition;

        if (waterfallDefinition is null)
        {
            return;
        }

        var newStructure = AdjustStructure(chartObject, waterfallDefinition, command.Connector);
        // The structure change runs as a process on the page object through the command context.
        commandContext.Run(new ChangePageObjectProcess<ChartObject>(command.PageObjectKey, new SetChartStructureProcess(newStructure)));
    }

    private static ChartStructure AdjustStructure(ChartObjectResult result, WaterfallFlexPlotDefinition currentDefinition,
        WaterfallConnectorDefinition newConnector)
    {
        var newDefinition = AddConnector(newConnector, currentDefinition, result.Structure);
        // The new definition is applied to the original structure rather than the snapshot, so
        // only the plot definition changes.
        return result.Structure.Original.WithPlotDefinition(newDefinition);
    }

    private static WaterfallFlexPlotDefinition AddConnector(WaterfallConnectorDefinition connector,
        WaterfallFlexPlotDefinition source, ChartStructure.Snapshot structure)
    {
        // A connector that was previously deleted is restored by dropping it from the deleted
        // list, so it never also becomes a custom connector; only connectors not found there are
        // added as custom.
        if (source.DeletedConnectors.Contains(connector))
        {
            var newDeleted = source.DeletedConnectors.Remove(connector);
            return source.WithDeletedConnectors(newDeleted);
        }
        else
        {
            // Add does not check for duplicates here, so adding a connector already in the custom
            // list appends it again if the collection allows repeats.
            var newCustom = source.CustomConnectors.Add(connector);
            return source.WithCustomConnectors(newCustom);
        }
    }
}

/// <summary>
/// A command to add a connector (either by removing a deleted one, or adding a new custom one).
/// </summary>
/// <param name="PageObjectKey">Key to the page object.</param>
/// <param name="Connector">The connector to add.</param>
public sealed record WaterfallAddConnectorCommand(PageObjectKey PageObjectKey, WaterfallConnectorDefinition Connector);
