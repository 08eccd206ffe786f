/*
 * Computes the value at which a waterfall stack's base sits, from the stack's stacklets and the
 * connectors that point into it. CalculateBaseValue picks a path: forced stacks sit at zero, sum
 * stacks take a value from the connectors alone, and other stacks are handled by connector count.
 * On the count path, each connector's target (top, bottom, net or a segment) gives an offset above
 * the base, and the base is the connector's FromValue minus that offset, averaged over two
 * connectors. The calculator holds no state, so the shared Instance can serve every caller.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using WaterfallConnectorData = Dratanor.Oak.Core.SyntaxStructure.WaterfallConnectorData;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Waterfall;

public sealed class DefaultWaterfallRunStackBaseCalculator : IWaterfallRunStackBaseCalculator
{
    public static readonly DefaultWaterfallRunStackBaseCalculator Instance = new();
    
    /// <summary>
    /// Groups connectors by their target, takes FindMiddleFromValue of each group and sorts the
    /// results ascending. With zero groups or one group it returns 0; otherwise it returns the
    /// smallest, so group results 5 and 3 give 3.
    /// </summary>
    public static double CalculateSumStackBaseValue(
        ImmutableArray<WaterfallConnectorData> connectors,
        ChartFlowDirection flowDirection)
    {
        var values = connectors
            .GroupBy(x => x.Definition.GetToTarget(flowDirection))
            .Select(x => x.FindMiddleFromValue())
            .OrderBy(x => x)
            .ToArray();
        
        if (!values.Skip(1).Any())
        {
            return 0;
        }

        return values[0];
    }

    /// <summary>
    /// Both connectors are turned into offsets, and the base is the mean of the two base estimates.
    /// </summary>
    private static double CalculateBaseValueForDoubleConnectors(
        ImmutableArray<WaterfallStackletData> stacklets,
        WaterfallConnectorData first,
        WaterfallConnectorData second,
        ChartFlowDirection flowDirection)
    {
        var pointer1 = CalculatePointer(stacklets, first, flowDirection);
        var pointer2 = CalculatePointer(stacklets, second, flowDirection);
        return CalculateFromDoubleOffsets(pointer1, pointer2);
    }

    /// <summary>
    /// Offsets are sorted by value and then by FromValue, so the first and last entries are the
    /// connectors with the smallest and largest offsets; any connectors between them are not used.
    /// </summary>
    private static double CalculateBaseValueForMultipleConnectors(
        ImmutableArray<WaterfallStackletData> stacklets,
        ImmutableArray<WaterfallConnectorData> connectors,
        ChartFlowDirection flowDirection)
    {
        var pointers = connectors
            .Select(connector => (
                Connector: connector,
                Pointer: CalculatePointer(stacklets, connector, flowDirection)
                ))
            .OrderBy(x => x.Pointer.ValueOffset)
            .ThenBy(x => x.Connector.FromValue)
            .Select(x => x.Pointer)
            .ToImmutableArray();
        
        if (!pointers.Any())
        {
            return 0;
        }

        var first = pointers[0];
        var last = pointers[^1];
        
        return CalculateFromDoubleOffsets(first, last);
    }

    /// <summary>
    /// The base is the connector's start minus the offset of its target. For example, FromValue 10
    /// with a top offset of 4 gives 6.
    /// </summary>
    private static double CalculateBaseValueForSingleConnector(
        ImmutableArray<WaterfallStackletData> stacklets,
        WaterfallConnectorData connector,
        ChartFlowDirection flowDirection)
    {
        var connectorStartValue = connector.FromValue;
        var toTarget = connector.Definition.GetToTarget(flowDirection);
        var offset = CalculateOffsetFromBaseValue(stacklets, toTarget, connectorStartValue);
        return connectorStartValue - offset;
    }

    /// <summary>
    /// Returns the mean of (FromValue - offset) over both connectors. For example, 10 with offset 4
    /// and 8 with offset 1 give (10 + 8 - 4 - 1) / 2 = 6.5.
    /// </summary>
    private static double CalculateFromDoubleOffsets(ConnectorOffset first, ConnectorOffset second)
    {
        var (highest, lowest) = first.ValueOffset >= second.ValueOffset ? (first, second) : (second, first);
        var connector1FromValue = highest.Connector.FromValue;
        var connector2FromValue = lowest.Connector.FromValue;
        var highestOffset = highest.ValueOffset;
        var lowestOffset = lowest.ValueOffset;
        return (connector1FromValue + connector2FromValue - highestOffset - lowestOffset) / 2;
    }

    /// <summary>
    /// Sums the negative non-null values, so 3, -2 and -1 give -3. DefaultIfEmpty makes a stack
    /// with no negatives give 0.
    /// </summary>
    private static double CalculateOffsetAtBottom(ImmutableArray<WaterfallStackletData> stacklets)
    {
        return stacklets
            .Select(x => x.Value)
            .ExceptNulls()
            .Where(x => x < 0)
            .DefaultIfEmpty()
            .Sum();
    }

    /// <summary>
    /// For a stack with any sum status, the offset equals the start value, so a single connector
    /// puts the base at 0. Otherwise the offset is the sum of all values, with nulls counted as 0.
    /// </summary>
    private static double CalculateOffsetAtNet(ImmutableArray<WaterfallStackletData> stacklets, double connectorStartValue)
    {
        if (stacklets.Any(x => x.SumStatus != SumStatus.None))
        {
            return connectorStartValue;
        }
        return stacklets.Sum(x => x.Value ?? 0);
    }

    /// <summary>
    /// A segment whose series key has no stacklet gives offset 0.
    /// </summary>
    private static double CalculateOffsetAtSegment(
        WaterfallAtSegment target,
        ImmutableArray<WaterfallStackletData> stacklets)
    {
        var foundStacklet = FindValue(target.Key, stacklets);
        if (foundStacklet == null)
        {
            return 0;
        }
        
        return CalculateSumAtStacklet(foundStacklet, stacklets);
    }

    /// <summary>
    /// Sums the positive non-null values, so 3, -2 and 4 give 7. A stack with no positives gives 0.
    /// </summary>
    private static double CalculateOffsetAtTop(ImmutableArray<WaterfallStackletData> stackletValues)
    {
        return stackletValues
            .Select(x => x.Value)
            .ExceptNulls()
            .Where(x => x > 0)
            .DefaultIfEmpty()
            .Sum();
    }

    /// <summary>
    /// Any other kind of target gives offset 0.
    /// </summary>
    private static double CalculateOffsetFromBaseValue(
        ImmutableArray<WaterfallStackletData> stacklets,
        IWaterfallInteractionTarget toTarget,
        double connectorStartValue)
    {
        return toTarget switch
        {
            WaterfallAtStackTop => CalculateOffsetAtTop(stacklets),
            WaterfallAtStackBottom => CalculateOffsetAtBottom(stacklets),
            WaterfallAtStackNet => CalculateOffsetAtNet(stacklets, connectorStartValue),
            WaterfallAtSegment x => CalculateOffsetAtSegment(x, stacklets),
            _ => 0
        };
    }

    private static ConnectorOffset CalculatePointer(
        ImmutableArray<WaterfallStackletData> stacklets,
        WaterfallConnectorData connector,
        ChartFlowDirection flowDirection)
    {
        var offset = CalculateOffsetFromBaseValue(
            stacklets,
            connector.Definition.GetToTarget(flowDirection),
            connector.FromValue);
        return new ConnectorOffset(connector, offset);
    }

    /// <summary>
    /// Walks the stacklets in order and sums the values that share the found stacklet's sign, up to
    /// and including the found one. A null value counts as positive and adds 0. For values 2, -1
    /// and 3, finding 3 gives 5, and finding -1 gives -1.
    /// </summary>
    private static double CalculateSumAtStacklet(
        WaterfallStackletData foundStacklet,
        ImmutableArray<WaterfallStackletData> stacklets)
    {
        int GetSign(WaterfallStackletData stacklet) => stacklet.Value < 0 ? -1 : 1;
        
        var valueSign = GetSign(foundStacklet);
        var sum = 0d;
        foreach (var current in stacklets)
        {
            if (valueSign == GetSign(current))
            {
                sum += current.Value ?? 0;
            }

            if (current == foundStacklet)
            {
                break;
            }
        }
        return sum;
    }
    
    /// <summary>
    /// Matches only on series key and returns the first hit, or null when none matches.
    /// </summary>
    private static WaterfallStackletData? FindValue(WaterfallSegmentKey key, ImmutableArray<WaterfallStackletData> stacklets)
    {
        return stacklets.FirstOrDefault(x => x.SeriesKey == key.SeriesKey);
    }

    private static bool HasForceToBase(ImmutableArray<WaterfallStackletData> stacklets)
    {
        return stacklets.Any(x => x.HasForceToBase);
    }

    /// <summary>
    /// The checks run in order: force-to-base wins over any sum status, a Total applies with any
    /// number of connectors, and a Series applies only with two or more connectors.
    /// </summary>
    public double CalculateBaseValue(
        ImmutableArray<WaterfallStackletData> stacklets,
        ImmutableArray<WaterfallConnectorData> connectors,
        ChartFlowDirection flowDirection)
    {
        if (HasForceToBase(stacklets))
        {
            return 0;
        }
        
        if (stacklets.Any(x => x.SumStatus == SumStatus.Total))
        {
            return CalculateSumStackBaseValue(connectors, flowDirection);
        }
        
        if (connectors.Length > 1 && stacklets.Any(x => x.SumStatus == SumStatus.Series))
        {
            return CalculateSumStackBaseValue(connectors, flowDirection);
        }
        
        return connectors.Length switch
        {
            0 => 0,
            1 => CalculateBaseValueForSingleConnector(stacklets, connectors[0], flowDirection),
            2 => CalculateBaseValueForDoubleConnectors(stacklets, connectors[0], connectors[1], flowDirection),
            _ => CalculateBaseValueForMultipleConnectors(stacklets, connectors, flowDirection)
        };
    }

    /// <summary>
    /// Keeps each connector paired with its computed offset, so sorting does not separate them.
    /// </summary>
    private sealed record ConnectorOffset(
        WaterfallConnectorData Connector,
        double ValueOffset);
}
