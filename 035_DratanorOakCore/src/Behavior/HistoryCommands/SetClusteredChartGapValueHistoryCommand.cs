/*
 * Holds the gap size for a clustered chart and the key of the plot definition to change. The gap
 * size is a ModableValue pairing a double with a SizeSettingMode.
 */
using Dratanor.Oak.Core.Modification;
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using Dynamic.Settings;

    using Modification;
    using Modification.Modifiers;

    public sealed class SetClusteredChartGapValueHistoryCommand
    {
        public SetClusteredChartGapValueHistoryCommand(ModableValue<double, SizeSettingMode> gapSize, PlotDefinitionKey plotDefinitionKey)
        {
            this.GapSize = gapSize;
            this.PlotDefinitionKey = plotDefinitionKey;
        }

        public ModableValue<double, SizeSettingMode> GapSize { get; }

        public PlotDefinitionKey PlotDefinitionKey { get; }
    }
}
