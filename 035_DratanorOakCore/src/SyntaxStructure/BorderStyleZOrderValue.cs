/*
 * Resolves the z-order of one table border segment from the two cells sharing that edge.
 * ResolveValue dispatches on the current node's annotation. Horizontal segments read the north
 * cell's bottom and the south cell's top border, and vertical segments read the west cell's right
 * and the east cell's left. Each border found is mapped through ToZOrder, and the larger of the
 * two values wins. If neither side has a border, or the node is not a border, the container's
 * value is used.
 */
using System.Runtime.InteropServices;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.Tables;
using Dratanor.Foundation.Results;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class BorderStyleZOrderValue : ISyntaxPropertyValue<int>
{
    private readonly ImmutableDictionary<CellStructureKey, CellBorders> _cellBorders;

    public BorderStyleZOrderValue(
        ImmutableDictionary<CellStructureKey, CellBorders> cellBorders)
    {
        _cellBorders = cellBorders;
    }

    /// <summary>
    /// With both sides set the larger wins, for example 2 and 5 give 5 regardless of order. With
    /// one side set that value passes through, and with neither the result is null.
    /// </summary>
    private static int? ApplyTieBreaker(
        int? first,
        int? second) =>
        (first, second) switch
        {
            (int, null) => first,
            (null, int) => second,
            (int, int) => Math.Max(first!.Value, second!.Value),
            _ => null
        };

    /// <summary>
    /// A side contributes a z-order only when its row key exists, the cell is in the dictionary and
    /// its facing border is non-null.
    /// </summary>
    private int? ResolveHorizontal(
        HorizontalBorderSyntaxAnnotation annotation)
    {
        int? northZOrder = null;
        if (annotation.NorthRowKey.HasValue &&
            _cellBorders.TryGetValue(
                new CellStructureKey(annotation.ColumnKey, annotation.NorthRowKey.Value),
                out var northCell))
        {
            if (northCell.Bottom is { } bottom)
            {
                northZOrder = ToZOrder(bottom);
            }
        }

        int? southZOrder = null;
        if (annotation.SouthRowKey.HasValue &&
            _cellBorders.TryGetValue(
                new CellStructureKey(annotation.ColumnKey, annotation.SouthRowKey.Value),
                out var southCell))
        {
            if (southCell.Top is { } top)
            {
                southZOrder = ToZOrder(top);
            }
        }

        return ApplyTieBreaker(northZOrder, southZOrder);
    }

    /// <summary>
    /// The same pattern applies across columns, with the row fixed at RowKey.
    /// </summary>
    private int? ResolveVertical(
        VerticalBorderSyntaxAnnotation annotation)
    {
        int? westZOrder = null;
        if (annotation.WestColumnKey.HasValue &&
            _cellBorders.TryGetValue(
                new CellStructureKey(annotation.WestColumnKey.Value, annotation.RowKey),
                out var westCell))
        {
            if (westCell.Right is { } right)
            {
                westZOrder = ToZOrder(right);
            }
        }

        int? eastZOrder = null;
        if (annotation.EastColumnKey.HasValue &&
            _cellBorders.TryGetValue(
                new CellStructureKey(annotation.EastColumnKey.Value, annotation.RowKey),
                out var eastCell))
        {
            if (eastCell.Left is { } left)
            {
                eastZOrder = ToZOrder(left);
            }
        }

        return ApplyTieBreaker(westZOrder, eastZOrder);
    }

    private static int ToZOrder(Dratanor.Data.Infrastructure.Content.BorderStyle style)
    {
        return 1;
    }

    public ITraceableValue<int> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<int> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        var resolved = chainedProperty.Path.Current.Annotation switch
        {
            HorizontalBorderSyntaxAnnotation h => ResolveHorizontal(h),
            VerticalBorderSyntaxAnnotation v => ResolveVertical(v),
            _ => null,
        };

        // A null result defers to the chained container rather than defaulting to zero.
        return resolved is { } value
            ? TraceableValue.Default(value)
            : chainedProperty.ResolveContainer(ambientContext, calculations);
    }
}
