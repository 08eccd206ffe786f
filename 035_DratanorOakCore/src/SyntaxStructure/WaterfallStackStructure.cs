using System.Collections.Immutable;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.PlotHarvest.Waterfall;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Input form of one waterfall category (stack); Analyze turns it into a WaterfallStackData once
/// the stacks before it in flow order are analyzed.
/// </summary>
public sealed record WaterfallStackStructure(
    StructureDimensionKey CategoryKey,
    int CategoryIndex,
    ImmutableArray<WaterfallStackletStructure> Stacklets)
{
    /// <summary>
    /// Connectors take their start value from the stack they come from; a connector whose start
    /// stack is not analyzed yet, or has no value at its target, is left out.
    /// </summary>
    public WaterfallStackData Analyze(WaterfallData result, ImmutableArray<WaterfallConnectorStructure> connectors, ChartFlowDirection flowDirection)
    {
        var connectorData = connectors
            .Select(connector =>
            {
                var fromTarget = connector.Definition.GetFromTarget(flowDirection);
                var fromStack = result.FindStack(fromTarget);
                var fromValue = fromStack?.ValueAt(fromTarget);

                return fromValue is null ? null : connector.ToData(fromValue.Value, fromStack!.CategoryIndex);
            })
            .OfType<WaterfallConnectorData>()
            .ToImmutableArray();

        // Each stacklet sees the ones analyzed before it, which a total stacklet subtracts.
        var stacklets = Stacklets.Aggregate(
            ImmutableList<WaterfallStackletData>.Empty,
            (analyzed, stacklet) => analyzed.Add(stacklet.Analyze(result, connectorData, CategoryIndex, analyzed)))
            .ToImmutableArray();

        var baseValue = DefaultWaterfallRunStackBaseCalculator.Instance.CalculateBaseValue(stacklets, connectorData, flowDirection);

        return new WaterfallStackData(CategoryKey, CategoryIndex, baseValue, stacklets, connectorData);
    }
}
