using System;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Enums;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
    /// <summary>
    /// Sets the gap between clusters of bars in a clustered chart.
    /// </summary>
    public sealed class SetClusteredChartGapValueProcess : IProcess<IPlotDefinition, IPlotDefinition>
    {
        /// <summary>
        /// Constructs a new instance of the SetClusteredChartGapValueProcess.
        /// </summary>
        /// <param name="value">Value with which to update the gap.</param>
        public SetClusteredChartGapValueProcess(ModableValue<Double, SizeSettingMode> value)
        {
            // No null check is made; the value is stored as given.
            Value = value;
        }

        /// <summary>
        /// Gets the value with which to update the gap.
        /// </summary>
        public ModableValue<Double, SizeSettingMode> Value { get; }

        /// <summary>
        /// Returns the input plot definition with the modified value.
        /// </summary>
        /// <param name="input">The input plot definition.</param>
        /// <returns>The modified plot definition.</returns>
        public IPlotDefinition Resolve(IPlotDefinition input)
        {
            // Only clustered column, clustered bar and clustered bar-with-line definitions have a
            // gap between clusters. Stacked, 100% stacked and waterfall definitions fall through
            // and come back unchanged.
            return input switch
            {
                ClusteredColumnPlotDefinition s => s.WithGap(Value),
                ClusteredBarPlotDefinition s => s.WithGap(Value),
                ClusteredBarWithLinePlotDefinition s => s.WithGap(Value),
                _ => input,
            };
        }
    }
}
