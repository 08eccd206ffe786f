/*
 * Models one category column of a waterfall chart as a base value with signed stacklets stacked on
 * it. Positive values build upward from the base and negative values build downward, each as its
 * own running total. The query methods turn interaction targets or segment keys into a top,
 * bottom, net, base or per-segment value. They return null when the category does not match or the
 * series is absent. CreateDefault derives the base from the stacklets and connector results
 * through the default calculator's shared instance.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Waterfall;

public sealed record WaterfallRunStack(
    StructureDimensionKey CategoryKey,
    int CategoryIndex,
    double BaseValue,
    ImmutableArray<WaterfallFlexPlotHarvestModule.WaterfallStackletData> Stacklets,
    ImmutableArray<WaterfallConnectorResult> ConnectorResults,
    ChartLabel PositiveSumLabel,
    ChartLabel NegativeSumLabel
)
{
    /// <summary>
    /// Only the base is computed here; every other argument is stored unchanged.
    /// </summary>
    public static WaterfallRunStack CreateDefault(StructureDimensionKey categoryKey, int categoryIndex, ImmutableArray<WaterfallFlexPlotHarvestModule.WaterfallStackletData> stacklets, ImmutableArray<WaterfallConnectorResult> connectorResults, ChartLabel positiveSumLabel, ChartLabel negativeSumLabel)
    {
        var baseValue = DefaultWaterfallRunStackBaseCalculator.Instance.CalculateBaseValue(stacklets, connectorResults);

        return new WaterfallRunStack(categoryKey, categoryIndex, baseValue, stacklets, connectorResults, positiveSumLabel, negativeSumLabel);
    }

    public IEnumerable<WaterfallConnectorData> GetConnectors()
        => Stacklets.SelectMany(x => x.Connectors);

    public double ValueAtBase()
        => BaseValue;

    /// <summary>
    /// Null data points are skipped, and zeros fall into neither sum.
    /// </summary>
    public double ValueOfPositiveStack()
        => Stacklets.Where(x => x.DataPoint.DataPoint.HasValue && x.DataPoint.DataPoint.Value > 0).Sum(x => x.DataPoint.DataPoint!.Value);

    public double ValueOfNegativeStack()
        => Stacklets.Where(x => x.DataPoint.DataPoint.HasValue && x.DataPoint.DataPoint.Value < 0).Sum(x => x.DataPoint.DataPoint!.Value);

    /// <summary>
    /// For example, base 10 with stacklets +5 and -3 gives a net of 12, a top of 15 and a bottom of
    /// 7.
    /// </summary>
    public double ValueAtNet()
        => ValueAtBase() + ValueOfPositiveStack() + ValueOfNegativeStack();

    /// <summary>
    /// Walks the stacklets in order and keeps separate positive and negative totals that both start
    /// at the base. For example, with base 10 and stacklets +5, -3, +2, an Inclusive query for the
    /// third stacklet gives 10+5+2=17, while any other position gives 15. An Inclusive query for
    /// the -3 stacklet gives 10-3=7.
    /// </summary>
    public double? ValueAtSeries(SeriesKey seriesKey, WaterfallSegmentValueCalculation position)
    {
        var positiveStack = ValueAtBase();
        var negativeStack = positiveStack;

        foreach (var stacklet in Stacklets)
        {
            if (stacklet.SeriesKey == seriesKey)
            {
                if (position == WaterfallSegmentValueCalculation.Inclusive)
                {
                    (positiveStack, negativeStack) = CalculateNewStacksAdded(stacklet.DataPoint.DataPoint, positiveStack, negativeStack);
                }

                // Null and non-negative values report the positive total, and negative values
                // report the negative total.
                return stacklet.DataPoint.DataPoint is not { } value || value >= 0 ? positiveStack : negativeStack;
            }

            (positiveStack, negativeStack) = CalculateNewStacksAdded(stacklet.DataPoint.DataPoint, positiveStack, negativeStack);
        }

        // The series has no stacklet in this stack.
        return null;
    }

    public double ValueAtTop()
        => ValueAtBase() + ValueOfPositiveStack();

    public double ValueAtBottom()
        => ValueAtBase() + ValueOfNegativeStack();

    /// <summary>
    /// A null value leaves both totals unchanged, and zero is counted on the positive side.
    /// </summary>
    internal static (double PositiveStack, double NegativeStack) CalculateNewStacksAdded(double? value, double positiveStack, double negativeStack)
    {
        if (value != null)
        {
        if (value >= 0)
        {
            positiveStack += value.Value;
        }
        else
        {
            negativeStack += value.Value;
        }
        }

        return (positiveStack, negativeStack);
    }

    public double? ValueAt(IWaterfallInteractionTarget target)
    {
        switch (target)
        {
            // Stack-level targets need a matching category and a stacklet for their series.
            // Segment targets check only the category, so an absent series yields null through
            // ValueAtSeries.
            case WaterfallAtStackTop when ValidateTarget(target):
                return ValueAtTop();
            case WaterfallAtStackBottom when ValidateTarget(target):
                return ValueAtBottom();
            case WaterfallAtStackNet when ValidateTarget(target):
                return ValueAtNet();
            case WaterfallAtStackBase when ValidateTarget(target):
                return ValueAtBase();
            case WaterfallAtSegment target2 when target2.Key.CategoryKey == CategoryKey:
                return ValueAtSeries(target2.Key.SeriesKey, WaterfallSegmentValueCalculation.Inclusive);
        }

        return null;
    }

    public double? ValueAt(WaterfallSegmentKey key, WaterfallSegmentValueCalculation position)
    {
        if (key.CategoryKey != CategoryKey)
        {
            return null;
        }

        return ValueAtSeries(key.SeriesKey, position);
    }

    private bool ValidateTarget(IWaterfallInteractionTarget target)
    {
        if (target.Key.CategoryKey != CategoryKey)
        {
            return false;
        }

        return Stacklets.Any(x => x.SeriesKey == target.Key.SeriesKey);
    }

    public bool ContainsTarget(IWaterfallInteractionTarget target)
        => ContainsTarget(target.Key);

    /// <summary>
    /// Both the category and the presence of a stacklet for the series must match.
    /// </summary>
    public bool ContainsTarget(WaterfallSegmentKey key)
        => CategoryKey == key.CategoryKey
            && Stacklets.Any(x => x.SeriesKey == key.SeriesKey);
}
