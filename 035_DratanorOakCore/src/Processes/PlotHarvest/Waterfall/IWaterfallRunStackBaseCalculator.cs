/*
 * Computes a single base value from waterfall stacklets and connectors for a given chart flow
 * direction; the enum below names exclusive and inclusive segment value calculation.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Waterfall;

public interface IWaterfallRunStackBaseCalculator
{
    double CalculateBaseValue(
        ImmutableArray<WaterfallStackletData> stacklets,
        ImmutableArray<WaterfallConnectorData> connectors,
        ChartFlowDirection flowDirection);
}

public enum WaterfallSegmentValueCalculation
{
    Exclusive,
    Inclusive
}
