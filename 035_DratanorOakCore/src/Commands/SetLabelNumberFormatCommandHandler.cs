/*
 * Turns a label number-format command into one project process and runs it in the command context.
 * Each target gets a SetLabelNumberFormatProcess; these are grouped and applied as one change to
 * the plot definition. When a value-axis label is among the targets, the plot's first value axis
 * may also get a manual major tick, so that tick steps need no more decimals than the new format
 * shows. The tick change is placed first in a composite with the format change.
 */
using System;
using System.Linq;
using Dratanor.Analytics;
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.TextRendering;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

namespace Dratanor.Oak.Core.Commands
{
    [VisualizeProgress]
    [TrackMetric("75a5f9d7-7f93-4563-ad60-331bdfee455c")]
    public sealed class SetLabelNumberFormatCommandHandler
        : ICommandHandler<SetLabelNumberFormatCommand, ICommandContext>
    {
        private readonly IResultInspector _resultInspector;

        public SetLabelNumberFormatCommandHandler(IResultInspector resultInspector)
        {
            _resultInspector = resultInspector;
        }

        /// <summary>
        /// Decimals the renderer finds the value axis's major tick step needs, with 3 passed as the
        /// second argument.
        /// </summary>
        private int Decimals(PlotVectorArrangeData arrangeData)
        {
            return NumberTextRenderer.RequiredDecimals(arrangeData.ValueAxis.MajorTick, 3);
        }

        private IProjectProcess MajorTickProcess(PlotDefinitionKey plotDefinitionKey, ICompositeNumberFormat numberFormat,
            System.Collections.Immutable.ImmutableArray<IStaticCustomizationTarget> targets)
        {
            // Only value-axis labels can clash with the tick step, so other targets need no tick
            // change.
            if (!targets.OfType<ValueAxisLabelCustomizationTarget>().Any()) return null;

            var findResult = _resultInspector.FindPlotDefinition(plotDefinitionKey);
            if (findResult == null) return null;

            var (pageObjectKey, plotDefinition) = findResult;
            var valueAxisKey = plotDefinition.ValueAxisSettings[0].Key;
            // Takes the fewest decimals over all arrange data for the plot; with no arrange data,
            // DefaultIfEmpty yields 0, which returns null below.
            var valueAxisDecimals = _resultInspector.FindVectorArrangeDataForPlot(plotDefinitionKey)
                .Select(Decimals)
                .DefaultIfEmpty()
                .Min();
            if (valueAxisDecimals == 0) return null;

            // Decimals the format shows for the value 1, plus its Scale.
            var decimals = numberFormat.GetFormat(1d)
                .Pipe(x => x.GetDecimals() + x.Scale);
            // Example: if the tick needs 2 decimals and the format shows 0 with Scale 0, the tick
            // is set to 1 / 10^0 = 1; if the format shows 1, the tick is set to 0.1; if it shows
            // 2, the method stops here.
            if (valueAxisDecimals <= decimals) return null;

            var valueAxisScale = 1 / Math.Pow(10, decimals);
            return new SetAxisMajorTickProcess(pageObjectKey, valueAxisKey, 
                ModableValue<double>.Manual(valueAxisScale));
        }

        private IProjectProcess PlotDefinitionProcess(PlotDefinitionKey plotDefinitionKey, ICompositeNumberFormat numberFormat,
            System.Collections.Immutable.ImmutableArray<IStaticCustomizationTarget> targets)
        {
            return targets.Select(x => new SetLabelNumberFormatProcess(numberFormat, x))
                .Pipe(CompositeProcess.Create)
                .Pipe(x => new ChangePlotDefinitionProcess(plotDefinitionKey, x));
        }

        private IProjectProcess Process(SetLabelNumberFormatCommand command)
        {
            var majorTickProcess = MajorTickProcess(command.PlotDefinitionKey, command.NumberFormat, command.Targets);
            var plotDefinitionProcess = PlotDefinitionProcess(command.PlotDefinitionKey, command.NumberFormat, command.Targets);
            // Without a tick change, the plot-definition process is returned alone rather than
            // wrapped in a composite.
            if (majorTickProcess == null) return plotDefinitionProcess;
            var process = CompositeProjectProcess.Create(majorTickProcess, plotDefinitionProcess);
            return process;
        }

        public void Execute(SetLabelNumberFormatCommand command, ICommandContext ctx)
        {
            ctx.Run(Process(command));
        }
    }
}
