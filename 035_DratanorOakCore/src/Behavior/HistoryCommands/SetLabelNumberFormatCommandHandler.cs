/*
 * Applies a label number format and, when value axis labels are among the targets, may also adjust
 * that axis's major tick so ticks do not need more decimals than the new format shows. Process
 * builds an optional tick process from the pipeline's last result and always builds a plot
 * definition process. If both exist, they are combined into one composite process with the tick
 * process first. Execute runs the result through the context.
 */
using Dratanor.Analytics;
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.TextRendering;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    [TrackMetric("75a5f9d7-7f93-4563-ad60-331bdfee455c")]
    [VisualizeProgress]
    public sealed class SetLabelNumberFormatCommandHandler : ICommandHandler<SetLabelNumberFormatCommand, ICommandContext>
    {
        /// <summary>
        /// Read source for the current chart objects and arranged plot data; only its last result
        /// is read, before the new format is run.
        /// </summary>
        private readonly IProjectPipeline _projectPipeline;

        public SetLabelNumberFormatCommandHandler(IProjectPipeline projectPipeline)
        {
            _projectPipeline = projectPipeline ?? throw new ArgumentNullException(nameof(projectPipeline));
        }

        /// <summary>
        /// Required decimal count for the value axis major tick of one arranged plot, with 3 passed
        /// as the second argument.
        /// </summary>
        private int Decimals(PlotVectorArrangeData arrangeData)
            => NumberTextRenderer.RequiredDecimals(arrangeData.ValueAxis.MajorTick, 3);

        /// <summary>
        /// Returning null yields a Maybe with no value, which Process tests through HasValue; each
        /// early exit below means the axis is left alone.
        /// </summary>
        private Maybe<IProjectProcess> MajorTickProcess(Modification.Modifiers.PlotDefinitionKey plotDefinitionKey,
            Dratanor.Data.NumberFormatting.ICompositeNumberFormat numberFormat,
            ImmutableArray<IStaticCustomizationTarget> targets)
        {
            // The tick is only considered when at least one target is a value axis label target;
            // other targets never touch the axis.
            if (!targets.OfType<ValueAxisLabelCustomizationTarget>().Any())
            {
                return null;
            }

            // If no chart object is found for the plot definition, there is no axis to change.
            var findChartObjectResult = _projectPipeline.LastResult.FindChartObject(plotDefinitionKey);
            if (!findChartObjectResult.HasValue)
            {
                return null;
            }

            var chartObjectKey = findChartObjectResult.Value.ChartObject.Key;
            // Uses the first value axis setting only, so a plot with more than one value axis has
            // only its first adjusted.
            var valueAxisKey = findChartObjectResult.Value.ChartObject.Structure.PlotDefinition.ValueAxisSettings[0].Key;
            // Takes the smallest required decimals across all arranged data for the plot, or 0
            // when there is none.
            var currentDecimals = _projectPipeline.LastResult.FindVectorArrangeDataForPlot(plotDefinitionKey).Select(Decimals).DefaultIfEmpty(0).Min();
            // Ticks that already need no decimals are left unchanged.
            if (currentDecimals == 0)
            {
                return null;
            }

            // Decimals the new format shows for the value 1, plus its scale.
            var minDecimals = numberFormat.GetFormat(1).Pipe(x => x.GetDecimals() + x.Scale);
            // Only a tick that needs more decimals than the format shows is replaced; equal or
            // fewer leaves it alone.
            if (currentDecimals <= minDecimals)
            {
                return null;
            }

            // Example: ticks needing 3 decimals and a format with 1 decimal and scale 0 give
            // minDecimals 1, so the tick is set manually to 1 / 10 = 0.1; minDecimals 0 would give
            // a tick of 1.
            var majorTickValue = 1 / Math.Pow(10, minDecimals);
            return new SetAxisMajorTickProcess(chartObjectKey, valueAxisKey, Modification.ModableValue<double>.Manual(majorTickValue));
        }

        /// <summary>
        /// One number format process per target, combined into a single composite and wrapped in
        /// one plot definition change for the command's key.
        /// </summary>
        private IProjectProcess PlotDefinitionProcess(Modification.Modifiers.PlotDefinitionKey plotDefinitionKey, Dratanor.Data.NumberFormatting.ICompositeNumberFormat numberFormat, ImmutableArray<IStaticCustomizationTarget> targets)
            => targets
                .Select(x => new SetLabelNumberFormatProcess(numberFormat, x))
                .Pipe(CompositeProcess.Create)
                .Pipe(x => new ChangePlotDefinitionProcess(plotDefinitionKey, x));

        private IProjectProcess Process(SetLabelNumberFormatCommand command)
        {
            var majorTickProcess = MajorTickProcess(command.PlotDefinitionKey, command.NumberFormat, command.Targets);
            var plotDefinitionProcess = PlotDefinitionProcess(command.PlotDefinitionKey, command.NumberFormat, command.Targets);

            if (!majorTickProcess.HasValue)
            {
                return plotDefinitionProcess;
            }

            // The tick process comes first in the array, ahead of the label format change.
            var process = CompositeProjectProcess.Create(new[] { majorTickProcess.Value, plotDefinitionProcess });
            return process;
        }

        public void Execute(SetLabelNumberFormatCommand command, ICommandContext ctx)
        {
            ctx.Run(Process(command));
        }
    }
}
