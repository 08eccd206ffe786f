using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes.PlotHarvest.Waterfall;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Analyzed waterfall category: its base value, stacklets and the connectors that end at it.
/// Positive and negative stacklets pile up separately from the base.
/// </summary>
public sealed record WaterfallStackData(
    StructureDimensionKey CategoryKey,
    int CategoryIndex,
    double BaseValue,
    ImmutableArray<WaterfallStackletData> Stacklets,
    ImmutableArray<WaterfallConnectorData> Connectors)
{
    public double ValueAtBase() => BaseValue;

    public double ValueAtTop() => BaseValue + Stacklets.Where(x => x.Value > 0).Sum(x => x.Value!.Value);

    public double ValueAtBottom() => BaseValue + Stacklets.Where(x => x.Value < 0).Sum(x => x.Value!.Value);

    /// <summary>
    /// Example: base 10 with stacklets +7 and -3 gives net 14, top 17, bottom 7.
    /// </summary>
    public double ValueAtNet() => BaseValue + Stacklets.Sum(x => x.Value ?? 0d);

    /// <summary>
    /// The edge of the series' stacklet in its own (positive or negative) pile, without or with the
    /// stacklet itself; null when the series has no stacklet here.
    /// </summary>
    public double? ValueAtSeries(SeriesKey seriesKey, WaterfallSegmentValueCalculation position)
    {
        var positiveStack = BaseValue;
        var negativeStack = BaseValue;

        foreach (var stacklet in Stacklets)
        {
            if (stacklet.SeriesKey == seriesKey)
            {
                if (position == WaterfallSegmentValueCalculation.Inclusive)
                {
                    (positiveStack, negativeStack) = Add(stacklet.Value, positiveStack, negativeStack);
                }

                return stacklet.Value is not { } value || value >= 0 ? positiveStack : negativeStack;
            }

            (positiveStack, negativeStack) = Add(stacklet.Value, positiveStack, negativeStack);
        }

        return null;
    }

    /// <summary>
    /// The value at a connector target of this category; null for a target of another category.
    /// </summary>
    public double? ValueAt(IWaterfallInteractionTarget target)
    {
        if (target.CategoryKey != CategoryKey)
        {
            return null;
        }

        return target switch
        {
            WaterfallAtStackTop => ValueAtTop(),
            WaterfallAtStackBottom => ValueAtBottom(),
            WaterfallAtStackNet => ValueAtNet(),
            WaterfallAtStackBase => ValueAtBase(),
            WaterfallAtSegment segment => ValueAtSeries(segment.Key.SeriesKey, WaterfallSegmentValueCalculation.Inclusive),
            _ => null
        };
    }

    private static (double Positive, double Negative) Add(double? value, double positiveStack, double negativeStack)
        => value switch
        {
            null => (positiveStack, negativeStack),
            >= 0 => (positiveStack + value.Value, negativeStack),
            _ => (positiveStack, negativeStack + value.Value)
        };
}
