/*
 * Turns a stacklet's fixed description into WaterfallStackletData, with the value filled in
 * according to SumStatus. A plain stacklet that already has a value keeps it. A series-sum
 * stacklet walks the connectors from category to category and adds up this series' plain stacklets
 * in the stacks it reaches. A total-sum stacklet takes a span from the connectors' middle values
 * and subtracts the sibling stacklets in its own stack. Each call builds a new record and leaves
 * this structure unchanged.
 */
using System.Collections.Immutable;
using Dratanor.Library;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed record WaterfallStackletStructure(
    SeriesKey SeriesKey,
    int SeriesIndex,
    bool HasGlue,
    bool HasForceToBase,
    SumStatus SumStatus,
    double? Value,
    SyntaxNodePath<WaterfallPlotStackletAnnotation> NodePath)
{
    /// <summary>
    /// A total reads the Values of stackletsInThisStack as they are passed in, so only siblings
    /// that have already been analyzed add real amounts.
    /// </summary>
    public WaterfallStackletData Analyze(WaterfallData result, ImmutableArray<WaterfallConnectorData> connectors, int categoryIndex, ImmutableList<WaterfallStackletData> stackletsInThisStack)
    {
        // If the analysis is static, we don't need to recalculate the value.
        if (SumStatus == SumStatus.None && Value != null)
        {
            return new WaterfallStackletData(SeriesKey, SeriesIndex, HasGlue, HasForceToBase, SumStatus, Value.Value, NodePath);
        }

        if (SumStatus == SumStatus.Series)
        {
            return AnalyzeSeriesSumStacklet(result, connectors);
        }

        if (SumStatus == SumStatus.Total)
        {
            return AnalyzeTotalSumStacklet(connectors, stackletsInThisStack);
        }

        
        // This is reached when SumStatus is None but Value is null, or for any status not handled
        // above, and the value stays null.
        return new WaterfallStackletData(SeriesKey, SeriesIndex, HasGlue, HasForceToBase, SumStatus, null, NodePath);
    }



    /// <summary>
    /// Each category is visited at most once, and the walk stops after as many visits as there are
    /// categories. A stacklet is taken only when its SumStatus is None, so other sum stacklets add
    /// nothing.
    /// </summary>
    private ImmutableList<WaterfallStackletData> FindStackletsInSeriesSum(WaterfallData result, ImmutableArray<WaterfallConnectorData> connectors)
    {
        // Holds the category keys of stacks already visited.
        var stacklets = new HashSet<StructureDimensionKey>();
        var builder = ImmutableList.CreateBuilder<WaterfallStackletData>();

        var queue = ImmutableList<WaterfallConnectorData>.Empty;
        var categoryCount = result.Categories.Count;

        foreach (var connector in connectors)
        {
            // Seeds the queue with every starting connector, sorted so the highest
            // FromCategoryIndex is taken first.
            queue = InsertSortedOnFromCategoryIndex(queue, connector);
        }


        while (queue.Any() && stacklets.Count < categoryCount)
        {
            var connector = queue[0];
            queue = queue.RemoveAt(0);

            // A connector from an already visited category is skipped, and the walk goes on with
            // the rest of the queue.
            if (stacklets.Contains(connector.Definition.GetFromTarget(result.FlowDirection).CategoryKey))
            {
                continue;
            }

            var stack = result.FindStack(connector.Definition.GetFromTarget(result.FlowDirection));
            // This series' stacklet in the reached stack, or null when the stack has none for it.
            var useMe = stack != null ? stack.Stacklets.FirstOrDefault(x => x.SeriesKey == SeriesKey) : null;

            if (stack != null)
            {
                if (useMe != null)
                {
                    if (useMe.SumStatus == SumStatus.None)
                    {
                        builder.Add(useMe);
                    }
                }

                // The category counts as visited even without a stacklet for this series, so its
                // outgoing connectors are still queued and followed.
                stacklets.Add(stack.CategoryKey);

                foreach (var nextConnector in stack.Connectors)
                {
                    queue = InsertSortedOnFromCategoryIndex(queue, nextConnector);
                }
            }
        }

        return builder.ToImmutable();
    }

    /// <summary>
    /// Keeps the list in descending FromCategoryIndex order, placing the new connector after every
    /// entry with an equal or larger index, so ties keep their arrival order. For example,
    /// [5,3,3,1] plus a 3 gives [5,3,3,3,1].
    /// </summary>
    private static ImmutableList<WaterfallConnectorData> InsertSortedOnFromCategoryIndex(ImmutableList<WaterfallConnectorData> list, WaterfallConnectorData connector)
    {
        if (list == null || list.Count == 0)
        {
            return ImmutableList.Create(connector);
        }

        var index = 0;

        while (index < list.Count && list[index].FromCategoryIndex >= connector.FromCategoryIndex)
        {
            index++;
        }

        return list.Insert(index, connector);
    }

    private WaterfallStackletData AnalyzeSeriesSumStacklet(WaterfallData waterfallResult, ImmutableArray<WaterfallConnectorData> connectors)
    {
        // Sum over nullable doubles skips null values, and an empty walk gives 0.
        var value = FindStackletsInSeriesSum(waterfallResult, connectors)
            .Select(x => x.Value).Sum();

        return new WaterfallStackletData(SeriesKey, SeriesIndex, HasGlue, HasForceToBase, SumStatus, value, NodePath);
    }

    /// <summary>
    /// Groups the connectors by their Right end and takes one middle value per group. It then
    /// returns 0 for no groups, the single value for one group, or max minus min for several. For
    /// example, values 10, 4 and 7 give 10 - 4 = 6.
    /// </summary>
    private static double CalculateTotalSumStackletValue(ImmutableArray<WaterfallConnectorData> connectors)
    {
        var values = connectors
            .GroupBy(x => x.Definition.Right)
            .Select(x => WaterfallFlexCalculationModule.FindMiddleFromValue(x))
            .ToArray();

        if (values.Length == 0)
        {
            return 0d;
        }

        if (values.Length == 1)
        {
            return values[0];
        }
        else
        {
            var minMax = MathUtility.MinMax(values);
            var min = minMax.Item1;
            var max = minMax.Item2;
            return max - min;
        }
    }

    private WaterfallStackletData AnalyzeTotalSumStacklet(ImmutableArray<WaterfallConnectorData> connectors, ImmutableList<WaterfallStackletData> stackletsInThisStack)
    {
        var totalStackletValue = CalculateTotalSumStackletValue(connectors);

        // Other total stacklets are left out. For example, a total of 6 with siblings 2 and null
        // leaves 6 - 2 = 4.
        var sumOfSeries = stackletsInThisStack
            .Where(x => x.SumStatus != SumStatus.Total)
            .Select(x => x.Value)
            .Sum();

        return new WaterfallStackletData(SeriesKey, SeriesIndex, HasGlue, HasForceToBase, SumStatus, totalStackletValue - sumOfSeries, NodePath);
    }
}
