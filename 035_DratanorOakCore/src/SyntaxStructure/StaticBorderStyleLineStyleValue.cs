using Dratanor.Data.Helpers;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Returns the line style of the static border style that should be displayed either from above or
/// from below, as dictated by the specific annotation. When the corresponding static cell
/// border does not exist, it is recorded as a missing value. Duplicates of the same border style
/// are impossible as this would require labeling the same cell twice.
/// Otherwise, if there are multiple attempts at resolving the border style from above and below
/// for the same border, we resolve this with a tie-breaker. Currently, the tie-breaker returns the
/// border style with the least priority.
/// </summary>
public sealed class StaticBorderStyleLineStyleValue(TableBorderCustomization source) : ISyntaxPropertyValue<BorderLineStyle>
{
    /// <summary>
    /// The higher-priority style wins; on equal priority the first (north or west) style is kept.
    /// </summary>
    private static BorderLineStyle ApplyTieBreakerCore(BorderLineStyle first, BorderLineStyle second)
    {
        var fromAboveStylePriority = StyleHelper.GetPriorityFromStyle(first);
        var fromBelowStylePriority = StyleHelper.GetPriorityFromStyle(second);
        if (fromAboveStylePriority < fromBelowStylePriority)
        {
            return second;
        }
        return first;
    }

    /// <summary>
    /// With only one side present that side is returned; null only when both sides are missing.
    /// </summary>
    private static BorderLineStyle? ApplyTieBreaker(BorderLineStyle? first, BorderLineStyle? second)
    {
        if (first is not null && second is null)
            return first.Value;
        if (second is not null && first is null)
            return second.Value;
        if (first is not null && second is not null)
            return ApplyTieBreakerCore(first.Value, second.Value);
        return null;
    }

    private BorderLineStyle? ResolveHorizontal(HorizontalBorderSyntaxAnnotation annotation)
    {
        BorderLineStyle? fromAbove = null;

        if (annotation.NorthRowKey is { } northRowCell)
        {
            if (source.TryGetBorders(new CellStructureKey(annotation.ColumnKey, northRowCell), out var northRow))
            {
                var style = northRow.Bottom;
                // A null edge style leaves this side missing rather than supplying a default line
                // style.
                if (style is not null)
                    fromAbove = style.LineStyle;
            }
        }

        BorderLineStyle? fromBelow = null;
        if (annotation.SouthRowKey is { } southRowCell)
        {
            if (source.TryGetBorders(new CellStructureKey(annotation.ColumnKey, southRowCell), out var southRow))
            {
                var style = southRow.Top;
                if (style is not null)
                    fromBelow = style.LineStyle;
            }
        }

        return ApplyTieBreaker(fromAbove, fromBelow);
    }

    private BorderLineStyle? ResolveVertical(VerticalBorderSyntaxAnnotation annotation)
    {
        BorderLineStyle? fromWest = null;

        // West cell contributes its right edge to this vertical line.
        if (annotation.WestColumnKey is { } westColCell)
        {
            if (source.TryGetBorders(new CellStructureKey(westColCell, annotation.RowKey), out var westCol))
            {
                var style = westCol.Right;
                if (style is not null)
                    fromWest = style.LineStyle;
            }
        }

        BorderLineStyle? fromEast = null;

        if (annotation.EastColumnKey is { } eastColCell)
        {
            if (source.TryGetBorders(new CellStructureKey(eastColCell, annotation.RowKey), out var eastCol))
            {
                var style = eastCol.Left;
                if (style is not null)
                    fromEast = style.LineStyle;
            }
        }

        return ApplyTieBreaker(fromWest, fromEast);
    }

    public ITraceableValue<BorderLineStyle> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<BorderLineStyle> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        // This will reference a horizontal or vertical border syntax annotation if the value
        // applies to any of those lines; otherwise, the value is null.
        var composite = chainedProperty.Path.Current.Annotation;
        // Non-border annotations produce null and defer to the inherited line style.
        var style =
            composite is HorizontalBorderSyntaxAnnotation horizontal
            ? ResolveHorizontal(horizontal)
            : composite is VerticalBorderSyntaxAnnotation vertical
                ? ResolveVertical(vertical)
                : null;

        // Only an explicit neighbour style overrides; otherwise the container's value chains
        // through.
        if (style is not null)
        {
            return TraceableValue.StaticFormatting(style.Value);
        }

        // Not one of the border syntax annotations; just return the chained value, which should be the column's value.
        return chainedProperty.ResolveContainer(ambientContext, calculations);
    }
}
