using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Returns the z-order of the static border style that should be displayed either from above or
/// from below, as dictated by the specific annotation. When the corresponding static cell
/// border does not exist, it is recorded as a missing value. Duplicates of the same border style
/// are impossible as this would require labeling the same cell twice.
/// Otherwise, if there are multiple attempts at resolving the border style from above and below
/// for the same border, we resolve this with a tie-breaker. Currently, the tie breaker returns the
/// z-order of the topmost border style.
/// </summary>
public sealed class StaticBorderStyleZOrderValue(TableBorderCustomization source) : ISyntaxPropertyValue<int>
{
    /// <summary>
    /// Both present: the larger z-order wins, meaning the border drawn on top.
    /// </summary>
    private static int? ApplyTieBreaker(int? first, int? second)
    {
        if (first is not null && second is null)
            return first;
        if (second is not null && first is null)
            return second;
        if (first is not null && second is not null)
            return Math.Max(first.Value, second.Value);
        return null;
    }

    private int? ResolveHorizontal(HorizontalBorderSyntaxAnnotation annotation)
    {
        int? fromAbove = null;
        if (annotation.NorthRowKey is { } northRowCell)
        {
            if (source.TryGetBorders(new CellStructureKey(annotation.ColumnKey, northRowCell), out var northRow))
            {
                var style = northRow.Bottom;
                if (style is not null)
                    fromAbove = ToZOrder(style);
            }
        }

        int? fromBelow = null;
        if (annotation.SouthRowKey is { } southRowCell)
        {
            if (source.TryGetBorders(new CellStructureKey(annotation.ColumnKey, southRowCell), out var southRow))
            {
                var style = southRow.Top;
                if (style is not null)
                    fromBelow = ToZOrder(style);
            }
        }

        // Because ToZOrder is constant, any styled neighbour gives 1 here.
        return ApplyTieBreaker(fromAbove, fromBelow);
    }

    private int? ResolveVertical(VerticalBorderSyntaxAnnotation annotation)
    {
        int? fromWest = null;
        if (annotation.WestColumnKey is { } westColCell)
        {
            if (source.TryGetBorders(new CellStructureKey(westColCell, annotation.RowKey), out var westCol))
            {
                var style = westCol.Right;
                if (style is not null)
                    fromWest = ToZOrder(style);
            }
        }

        int? fromEast = null;
        if (annotation.EastColumnKey is { } eastColCell)
        {
            if (source.TryGetBorders(new CellStructureKey(eastColCell, annotation.RowKey), out var eastCol))
            {
                var style = eastCol.Left;
                if (style is not null)
                    fromEast = ToZOrder(style);
            }
        }

        return ApplyTieBreaker(fromWest, fromEast);
    }

    /// <summary>
    /// Right now, this is a bit unclear how we arrive at this value; it appears to be arbitrary.
    /// We do not allow any borders to be behind the cell to make sure that borders are always visible.
    /// This should possibly come from <see cref="StaticBorderStyle"/>, not here.
    /// </summary>
    private static int ToZOrder(StaticBorderStyle style)
    {
        return 1;
    }

    public ITraceableValue<int> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<int> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        // This will reference a horizontal or vertical border syntax annotation if the value
        // applies to any of those lines; otherwise, the value is null.
        var composite = chainedProperty.Path.Current.Annotation;
        // Non-border annotations produce null and defer to the inherited z-order.
        var zorder
            = composite is HorizontalBorderSyntaxAnnotation horizontal
            ? ResolveHorizontal(horizontal)
            : composite is VerticalBorderSyntaxAnnotation vertical
                ? ResolveVertical(vertical)
                : null;

        // An unstyled edge keeps the container's z-order instead of being forced to 1.
        if (zorder is not null)
        {
            return TraceableValue.StaticFormatting(zorder.Value);
        }

        // Not one of the border syntax annotations; just return the chained value,
        // which should be the column's value.
        return chainedProperty.ResolveContainer(ambientContext, calculations);
    }
}
