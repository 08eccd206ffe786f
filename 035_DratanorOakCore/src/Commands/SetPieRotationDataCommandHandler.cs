/*
 * Applies a pie rotation change by reading the chart's current computed result, building a
 * modified chart object from it, and writing back only that object's structure. The nested process
 * first puts the rotation data into the plot definition, but only when that definition is a pie.
 * If an explosion flag is given, it then replaces the settings of the matching series and re-bakes
 * every series against the result's structure. Nothing happens when no chart result exists for the
 * key.
 */
using Dratanor.Analytics;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Commands;

[AutoRegister(LifestyleType.Scoped, registrationGroup: "CommandHandlers")]
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.EditData)]
[TrackMetric("{41D5CE10-960B-49DA-AD03-E6B19C248C11}")]
public sealed class SetPieRotationDataCommandHandler(IResultInspector resultInspector) : ICommandHandler<SetPieRotationDataCommand, ICommandContext>
{
    private IResultInspector _resultInspector = resultInspector;

    public void Execute(SetPieRotationDataCommand command, ICommandContext commandContext)
    {
        // Without a computed chart result there is nothing to base the change on, so the command
        // quietly does nothing.
        if (_resultInspector.FindPageObjectResult<ChartObjectResult>(command.PageObjectKey) is not { } chartResult)
            return;

        var newPageObject = new ChangePieStructureProcess(command.RotationData, command.Exploded).Resolve(chartResult);
        
        // Only the resolved structure is passed on, and the rest of newPageObject is discarded.
        commandContext.Run(new ChangePageObjectProcess<ChartObject>(command.PageObjectKey, new SetChartStructureProcess(newPageObject.Structure)));
    }

    private sealed class ChangePieStructureProcess(PieRotationData? rotationData, (SeriesKey, bool)? exploded) : IProcess<ChartObjectResult, ChartObject>
    {
        private readonly (SeriesKey, bool)? _exploded = exploded;
        private readonly PieRotationData? _rotationData = rotationData;

        public ChartObject Resolve(ChartObjectResult input)
        {
            var newStructure = input.ChartObject.Structure;
            
            if (_rotationData is not null)
            {
                // A non-pie plot definition skips the rotation step without error.
                if (newStructure.PlotDefinition is PiePlotDefinition innerPlotDefinition)
                {
                    newStructure = _rotationData
                        .Pipe(innerPlotDefinition.WithRotationData)
                        .Pipe(newStructure.WithPlotDefinition);
                }
            }

            if (_exploded.HasValue)
            {
                // The series come from the result's structure, not from newStructure, but the
                // baked list is set on newStructure, so a rotation change made above is kept.
                var series = input.Structure.PlotDefinition.Series;
                var selectedSeries = series.Items.Where(x => x.Key == _exploded.Value.Item1).MaybeExclusive();
                if (selectedSeries.HasValue)
                {
                    // Example: with Exploded (k, true), settings are built from true and swapped
                    // into series k, each series is baked against input.Structure, and the array
                    // replaces the series on newStructure.
                    newStructure = PiePlotSeriesSettings.Create(_exploded.Value.Item2)
                        .Pipe(x => series.Items.Replace(selectedSeries.Value, selectedSeries.Value.WithSettings(x)))
                        .Pipe(x => x.Select(s => input.Structure.Bake(s)).ToImmutableArray())
                        .Pipe(x => newStructure.WithSeries(x));
                }
            }
            
            return input.ChartObject.WithStructure(newStructure);
        }
    }
}
