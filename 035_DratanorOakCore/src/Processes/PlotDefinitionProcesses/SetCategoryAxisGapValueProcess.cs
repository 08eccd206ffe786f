using System;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Enums;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
    /// <summary>
    /// Sets the value for the gap (in between series) for a category axis in a chart.
    /// </summary>
    public sealed class SetCategoryAxisGapValueProcess : IProcess<IPlotDefinition, IPlotDefinition>
    {
        /// <summary>
        /// Constructs a new instance of the SetCategoryAxisGapValueProcess.
        /// </summary>
        /// <param name="value">Value with which to update the gap.</param>
        public SetCategoryAxisGapValueProcess(ModableValue<Double, SizeSettingMode> value)
        {
            // No null check is made here; the value is stored as given and handed to the matching
            // With call.
            Value = value;
        }
        
        /// <summary>
        /// Gets the value for the gap (in between series).
        /// </summary>
        public ModableValue<Double, SizeSettingMode> Value { get; }

        /// <summary>
        /// Returns a new plotDefinition
        /// </summary>
        /// <param name="plotDefinition">Plot definition to resolve.</param>
        /// <returns>Returns a new plotDefinition</returns>
        public IPlotDefinition Resolve(IPlotDefinition plotDefinition)
        {
            // Column and waterfall definitions take the value as a width, bar definitions as a
            // height, and the bar-with-line definitions as a size. Any other definition comes back
            // unchanged rather than throwing, so new chart types need their own arm here or the
            // setting is silently ignored.
            return plotDefinition switch
            {
                StackedColumnPlotDefinition s => s.WithWidth(Value),
                ClusteredColumnPlotDefinition c => c.WithWidth(Value),
                Stacked100ColumnPlotDefinition s1 => s1.WithWidth(Value),
                WaterfallPlotDefinition w => w.WithWidth(Value),
                WaterfallFlexPlotDefinition x => x.WithWidth(Value),
                StackedBarPlotDefinition s => s.WithHeight(Value),
                ClusteredBarPlotDefinition s1 => s1.WithHeight(Value),
                Stacked100BarPlotDefinition s => s.WithHeight(Value),
                StackedBarWithLinePlotDefinition s => s.WithSize(Value),
                ClusteredBarWithLinePlotDefinition s1 => s1.WithSize(Value),
                _ => plotDefinition,
            };
        }
    }
}
