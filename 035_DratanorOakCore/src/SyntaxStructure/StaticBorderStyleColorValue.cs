using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Returns the color of the static border style that should be displayed either from above or
/// from below, as dictated by the specific annotation. When the corresponding static cell
/// border does not exist, it is recorded as a missing value. Duplicates of the same border style
/// are impossible as this would require labeling the same cell twice.
/// Otherwise, if there are multiple attempts at resolving the border style from above and below
/// for the same border, we resolve this with a tie-breaker. Currently, the tie breaker returns
/// the color of the first (because its the only option permitted by the table syntax).
/// </summary>
public sealed class StaticBorderStyleColorValue(TableBorderCustomization source) : ISyntaxPropertyValue<Color>
{
    /// <summary>
    /// The first argument wins whenever it is non-null, so the north or west neighbour's colour
    /// takes precedence over the south or east one.
    /// </summary>
    private static IColorPointer? ApplyTieBreaker(IColorPointer? first, IColorPointer? second)
    {
        return first ?? second;
    }

    /// <summary>
    /// The border between two rows is the bottom edge of the north cell and the top edge of the
    /// south cell; either can carry the style.
    /// </summary>
    private IColorPointer? ResolveHorizontal(HorizontalBorderSyntaxAnnotation annotation)
    {
        IColorPointer? fromAbove = null;

        // A missing north row key means there is no cell above, so only the south side can
        // contribute.
        if (annotation.NorthRowKey is { } northRowCell)
        {
            if (source.TryGetBorders(new CellStructureKey(annotation.ColumnKey, northRowCell), out var northRow))
            {
                var style = northRow.Bottom;
                // A cell may have borders recorded but no bottom style, which leaves fromAbove
                // null.
                fromAbove = style?.ColorPointer;
            }
        }

        IColorPointer? fromBelow = null;
        if (annotation.SouthRowKey is { } southRowCell)
        {
            if (source.TryGetBorders(new CellStructureKey(annotation.ColumnKey, southRowCell), out var southRow))
            {
                var style = southRow.Top;
                fromBelow = style?.ColorPointer;
            }
        }

        return ApplyTieBreaker(fromAbove, fromBelow);
    }

    private IColorPointer? ResolveVertical(VerticalBorderSyntaxAnnotation annotation)
    {
        IColorPointer? fromWest = null;

        // A vertical line is the right edge of the west cell and the left edge of the east cell in
        // the same row.
        if (annotation.WestColumnKey is { } westColCell)
        {
            if (source.TryGetBorders(new CellStructureKey(westColCell, annotation.RowKey), out var westCol))
            {
                var style = westCol.Right;
                fromWest = style?.ColorPointer;
            }
        }

        IColorPointer? fromEast = null;

        if (annotation.EastColumnKey is { } eastColCell)
        {
            if (source.TryGetBorders(new CellStructureKey(eastColCell, annotation.RowKey), out var eastCol))
            {
                var style = eastCol.Left;
                fromEast = style?.ColorPointer;
            }
        }

        return ApplyTieBreaker(fromWest, fromEast);
    }

    public ITraceableValue<Color> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        // This will reference a horizontal or vertical border syntax annotation if the value
        // applies to any of those lines; otherwise, the value is null.
        var composite = chainedProperty.Path.Current.Annotation;
        // Annotations that are neither horizontal nor vertical borders yield null and fall through
        // to the inherited value.
        var pointer = composite is HorizontalBorderSyntaxAnnotation horizontal
            ? ResolveHorizontal(horizontal)
            : composite is VerticalBorderSyntaxAnnotation vertical
                ? ResolveVertical(vertical)
                : null;

        // A null pointer means neither neighbour styled this edge, so the container's colour is
        // used.
        if (pointer is not null)
        {
            var color = ColorPropertyValue.ResolveColor(pointer, ambientContext, chainedProperty, properties, calculations);
            return TraceableValue.StaticFormatting(color);
        }

        // Not one of the border syntax annotations; just return the chained color,
        // which should be the column's color.
        return chainedProperty.ResolveContainer(ambientContext, calculations);
    }
}
