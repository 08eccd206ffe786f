/*
 * Decides whether a table border segment is shown, based on whether either adjacent cell declares
 * a border on the shared edge. Horizontal segments check the north cell's bottom and the south
 * cell's top, and vertical segments check the west cell's right and the east cell's left. Only
 * presence matters, so no tie-break is needed.
 */
using System.Runtime.InteropServices;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.Tables;
using Dratanor.Foundation.Results;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class BorderStyleVisibilityValue : ISyntaxPropertyValue<bool>
{
    private readonly ImmutableDictionary<CellStructureKey, CellBorders> _cellBorders;

    public BorderStyleVisibilityValue(
        ImmutableDictionary<CellStructureKey, CellBorders> cellBorders)
    {
        _cellBorders = cellBorders;
    }

    private bool? ResolveHorizontal(
        HorizontalBorderSyntaxAnnotation annotation)
    {
        // The check short-circuits: the south cell is looked up only when the north side has no
        // bottom border.
        if (annotation.NorthRowKey.HasValue &&
            _cellBorders.TryGetValue(
                new CellStructureKey(annotation.ColumnKey, annotation.NorthRowKey.Value),
                out var northCell) &&
            northCell.Bottom is not null)
        {
            return true;
        }

        if (annotation.SouthRowKey.HasValue &&
            _cellBorders.TryGetValue(
                new CellStructureKey(annotation.ColumnKey, annotation.SouthRowKey.Value),
                out var southCell) &&
            southCell.Top is not null)
        {
            return true;
        }

        // This method yields true or null and never false. A null lets ResolveValue take the
        // container's visibility instead.
        return null;
    }

    private bool? ResolveVertical(
        VerticalBorderSyntaxAnnotation annotation)
    {
        // A cell on the table's left edge has no WestColumnKey, so only the east cell's left
        // border can make it visible.
        if (annotation.WestColumnKey.HasValue &&
            _cellBorders.TryGetValue(
                new CellStructureKey(annotation.WestColumnKey.Value, annotation.RowKey),
                out var westCell) &&
            westCell.Right is not null)
        {
            return true;
        }

        if (annotation.EastColumnKey.HasValue &&
            _cellBorders.TryGetValue(
                new CellStructureKey(annotation.EastColumnKey.Value, annotation.RowKey),
                out var eastCell) &&
            eastCell.Left is not null)
        {
            return true;
        }

        return null;
    }

    public ITraceableValue<bool> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<bool> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        var resolved = chainedProperty.Path.Current.Annotation switch
        {
            HorizontalBorderSyntaxAnnotation h => ResolveHorizontal(h),
            VerticalBorderSyntaxAnnotation v => ResolveVertical(v),
            _ => null,
        };

        // When no neighbour sets the edge, the value falls through to the chained container.
        return resolved is { } value
            ? TraceableValue.Default(value)
            : chainedProperty.ResolveContainer(ambientContext, calculations);
    }
}
