using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Returns the visibility of the static border style that should be displayed either from above or
/// from below, as dictated by the specific annotation. When the corresponding static cell
/// border does not exist, it is recorded as a missing value. Hence, if <paramref name="source"/>
/// holds the static border style, this returns true; otherwise, it returns a missing value
/// to allow chaining.
/// </summary>
public sealed class StaticBorderStyleVisibilityValue(TableBorderCustomization source) : ISyntaxPropertyValue<bool>
{
    /// <summary>
    /// Returns true as soon as either adjacent edge has a style, and never returns false.
    /// </summary>
    private bool? ResolveHorizontal(HorizontalBorderSyntaxAnnotation annotation)
    {
        if (annotation.NorthRowKey is { } northRowCell)
        {
            if (source.TryGetBorders(new CellStructureKey(annotation.ColumnKey, northRowCell), out var northRow) && northRow.Bottom is not null)
                return true;
        }

        // Checked only when the north side found nothing, because the north side returns true
        // early.
        if (annotation.SouthRowKey is { } southRowCell)
        {
            if (source.TryGetBorders(new CellStructureKey(annotation.ColumnKey, southRowCell), out var southRow) && southRow.Top is not null)
                return true;
        }

        // Null rather than false, so an unstyled edge keeps the inherited visibility instead of
        // being hidden.
        return null;
    }

    private bool? ResolveVertical(VerticalBorderSyntaxAnnotation annotation)
    {
        if (annotation.WestColumnKey is { } westColCell)
        {
            if (source.TryGetBorders(new CellStructureKey(westColCell, annotation.RowKey), out var westCol) && westCol.Right is not null)
                return true;
        }

        // Reached only when the west cell did not supply a right edge style.
        if (annotation.EastColumnKey is { } eastColCell)
        {
            if (source.TryGetBorders(new CellStructureKey(eastColCell, annotation.RowKey), out var eastCol) && eastCol.Left is not null)
                return true;
        }

        return null;
    }

    public ITraceableValue<bool> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<bool> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        // This will reference a horizontal or vertical border syntax annotation if the value
        // applies to any of those lines; otherwise, the value is null.
        var composite = chainedProperty.Path.Current.Annotation;
        var visibility
            = composite is HorizontalBorderSyntaxAnnotation horizontal
            ? ResolveHorizontal(horizontal)
            : composite is VerticalBorderSyntaxAnnotation vertical
                ? ResolveVertical(vertical)
                : null;

        // Only true is ever produced here, so this can show a border but never hide one.
        if (visibility is not null)
        {
            return TraceableValue.StaticFormatting(visibility.Value);
        }
        // Not one of the border syntax annotations; just return the chained value,
        // which should be the column's value.
        return chainedProperty.ResolveContainer(ambientContext, calculations);
    }
}
