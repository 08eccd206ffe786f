using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Returns the thickness of the static border style that should be displayed either from above or
/// from below, as dictated by the specific annotation. When the corresponding static cell
/// border does not exist, it is recorded as a missing value. Duplicates of the same border style
/// are impossible as this would require labeling the same cell twice.
/// Otherwise, if there are multiple attempts at resolving the border style from above and below
/// for the same border, we resolve this with a tie-breaker. Currently, the tie breaker returns
/// the larger of the two thicknesses.
/// </summary>
public sealed class StaticBorderStyleThicknessValue(TableBorderCustomization source) : ISyntaxPropertyValue<double>
{
    /// <summary>
    /// Both present: the thicker border wins, so a 0.5 and a 2.0 yield 2.0.
    /// </summary>
    private static double? ApplyTieBreaker(double? first, double? second)
    {
        if (first is not null && second is null)
            return first;
        if (second is not null && first is null)
            return second;
        if (first is not null && second is not null)
            return Math.Max(first.Value, second.Value);
        return null;
    }

    private double? ResolveHorizontal(HorizontalBorderSyntaxAnnotation annotation)
    {
        double? fromAbove = null;

        if (annotation.NorthRowKey is { } northRowCell)
        {
            if (source.TryGetBorders(new CellStructureKey(annotation.ColumnKey, northRowCell), out var northRow))
            {
                var style = northRow.Bottom;
                // Only an actual bottom style contributes; the cell merely having a border entry
                // is not enough.
                if (style is not null)
                    fromAbove = style.Thickness;
            }
        }

        double? fromBelow = null;
        if (annotation.SouthRowKey is { } southRowCell)
        {
            if (source.TryGetBorders(new CellStructureKey(annotation.ColumnKey, southRowCell), out var southRow))
            {
                var style = southRow.Top;
                if (style is not null)
                    fromBelow = style.Thickness;
            }
        }

        // The north cell's bottom edge and the south cell's top edge share one line, so both
        // compete.
        return ApplyTieBreaker(fromAbove, fromBelow);
    }

    private double? ResolveVertical(VerticalBorderSyntaxAnnotation annotation)
    {
        double? fromWest = null;

        if (annotation.WestColumnKey is { } westColCell)
        {
            if (source.TryGetBorders(new CellStructureKey(westColCell, annotation.RowKey), out var westCol))
            {
                var style = westCol.Right;
                if (style is not null)
                    fromWest = style.Thickness;
            }
        }

        double? fromEast = null;

        if (annotation.EastColumnKey is { } eastColCell)
        {
            // East cell contributes its left edge to this vertical line.
            if (source.TryGetBorders(new CellStructureKey(eastColCell, annotation.RowKey), out var eastCol))
            {
                var style = eastCol.Left;
                if (style is not null)
                    fromEast = style.Thickness;
            }
        }

        return ApplyTieBreaker(fromWest, fromEast);
    }

    public ITraceableValue<double> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<double> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        // This will reference a horizontal or vertical border syntax annotation if the value
        // applies to any of those lines; otherwise, the value is null.
        var composite = chainedProperty.Path.Current.Annotation;
        // Non-border annotations produce null and defer to the inherited thickness.
        var thickness
            = composite is HorizontalBorderSyntaxAnnotation horizontal
                ? ResolveHorizontal(horizontal)
                : composite is VerticalBorderSyntaxAnnotation vertical
                    ? ResolveVertical(vertical)
                    : null;

        // A null thickness means neither adjacent edge was styled, so the container's thickness
        // applies.
        if (thickness is not null)
        {
            return TraceableValue.StaticFormatting(thickness.Value);
        }

        // Not one of the border syntax annotations; just return the chained value, which should be the column's value.
        return chainedProperty.ResolveContainer(ambientContext, calculations);
    }
}
