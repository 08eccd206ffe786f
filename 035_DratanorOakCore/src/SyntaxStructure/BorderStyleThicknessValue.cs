/*
 * Resolves the thickness of one table border segment from the borders of the two cells on either
 * side of it. ResolveValue dispatches on the current node's annotation. Horizontal segments read
 * the north cell's bottom border and the south cell's top border, and vertical segments read the
 * west cell's right border and the east cell's left border. The thicker of the two wins. If
 * neither cell defines the edge, or the node is not a border, resolution falls back to the
 * container.
 */
using System.Runtime.InteropServices;
using System.Collections.Immutable;
using Dratanor.Data.Helpers;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.Tables;
using Dratanor.Foundation.Results;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class BorderStyleThicknessValue : ISyntaxPropertyValue<double>
{
    private readonly ImmutableDictionary<CellStructureKey, CellBorders> _cellBorders;

    public BorderStyleThicknessValue(
        ImmutableDictionary<CellStructureKey, CellBorders> cellBorders)
    {
        _cellBorders = cellBorders;
    }

    /// <summary>
    /// Order does not matter when both are set: 0.5 and 1.5 give 1.5 either way. With one side set
    /// that value is used, and with neither the result is null.
    /// </summary>
    private static double? ApplyTieBreaker(
        double? first,
        double? second) =>
        (first, second) switch
        {
            (double, null) => first,
            (null, double) => second,
            (double, double) => Math.Max(first!.Value, second!.Value),
            _ => null
        };

    /// <summary>
    /// The north and south lookups are independent; a missing row key, cell entry or border on
    /// either side just leaves that side null.
    /// </summary>
    private double? ResolveHorizontal(
        HorizontalBorderSyntaxAnnotation annotation)
    {
        double? northThickness = null;
        if (annotation.NorthRowKey.HasValue &&
            _cellBorders.TryGetValue(
                new CellStructureKey(annotation.ColumnKey, annotation.NorthRowKey.Value),
                out var northCell))
        {
            if (northCell.Bottom is { } bottom)
            {
                northThickness = bottom.Thickness;
            }
        }

        double? southThickness = null;
        if (annotation.SouthRowKey.HasValue &&
            _cellBorders.TryGetValue(
                new CellStructureKey(annotation.ColumnKey, annotation.SouthRowKey.Value),
                out var southCell))
        {
            if (southCell.Top is { } top)
            {
                southThickness = top.Thickness;
            }
        }

        return ApplyTieBreaker(northThickness, southThickness);
    }

    /// <summary>
    /// Both keys share RowKey; only the column differs, taken from WestColumnKey or EastColumnKey.
    /// </summary>
    private double? ResolveVertical(
        VerticalBorderSyntaxAnnotation annotation)
    {
        double? westThickness = null;
        if (annotation.WestColumnKey.HasValue &&
            _cellBorders.TryGetValue(
                new CellStructureKey(annotation.WestColumnKey.Value, annotation.RowKey),
                out var westCell))
        {
            if (westCell.Right is { } right)
            {
                westThickness = right.Thickness;
            }
        }

        double? eastThickness = null;
        if (annotation.EastColumnKey.HasValue &&
            _cellBorders.TryGetValue(
                new CellStructureKey(annotation.EastColumnKey.Value, annotation.RowKey),
                out var eastCell))
        {
            if (eastCell.Left is { } left)
            {
                eastThickness = left.Thickness;
            }
        }

        return ApplyTieBreaker(westThickness, eastThickness);
    }

    public ITraceableValue<double> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<double> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        var resolved = chainedProperty.Path.Current.Annotation switch
        {
            HorizontalBorderSyntaxAnnotation h => ResolveHorizontal(h),
            VerticalBorderSyntaxAnnotation v => ResolveVertical(v),
            _ => null,
        };

        // A null thickness defers to the container's value rather than producing zero.
        return resolved is { } value
            ? TraceableValue.Default(value)
            : chainedProperty.ResolveContainer(ambientContext, calculations);
    }
}
