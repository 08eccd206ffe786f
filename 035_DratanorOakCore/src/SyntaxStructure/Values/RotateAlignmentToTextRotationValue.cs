/*
 * Picks a horizontal alignment that follows the rotation of the closest text flow. The rotation,
 * taken modulo 360 and divided by 90, selects a quarter turn. Quarter 1 reuses the vertical
 * alignment, quarter 2 mirrors Left and Right, and quarter 3 reuses the vertical alignment with
 * Top and Bottom mapped to Right and Left. With no text flow, or in any other quarter, the
 * inherited value is returned.
 */
using Dratanor.Library.Extensions;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed class RotateAlignmentToTextRotationValue : ISyntaxPropertyValue<HorizontalAlignment>
{
    public ITraceableValue<HorizontalAlignment> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<HorizontalAlignment> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var textFlowAnnotation = chainedProperty.Path.GetClosest<TextFlowSyntaxAnnotation>();
        if (textFlowAnnotation is null)
            return chainedProperty.ResolveContainer(ambientContext, calculations);

        var rotation = properties.ResolveValue<double, RotationProperty>(textFlowAnnotation, ambientContext, calculations)
            .Modulo(360.0);
        // The cast truncates, so 135 gives 1.5, which becomes 1, and 300 gives 3.33, which becomes
        // 3.
        var angleQuotient = (int)(rotation / 90.0);

        switch (angleQuotient)
        {
            case 1:
                var vertical = properties.ResolveContainer<VerticalAlignment, VerticalAlignmentProperty>(chainedProperty.Path, ambientContext, calculations);
                // The vertical value's underlying number is reinterpreted as a horizontal
                // alignment, and the vertical property's origin is kept.
                return new TraceableValue<HorizontalAlignment>((HorizontalAlignment)vertical.Value, vertical.Origin);

            case 2:
                var horizontal = chainedProperty.ResolveContainer(ambientContext, calculations);
                // Center and any other value pass through unchanged with their origin.
                return horizontal.Value switch {
                    HorizontalAlignment.Left => horizontal.WithValue(HorizontalAlignment.Right),
                    HorizontalAlignment.Right => horizontal.WithValue(HorizontalAlignment.Left),

                    _ => horizontal
                };

            case 3:
                var vertical1 = properties.ResolveContainer<VerticalAlignment, VerticalAlignmentProperty>(chainedProperty.Path, ambientContext, calculations);
                return vertical1.Value switch {
                    VerticalAlignment.Top => new TraceableValue<HorizontalAlignment>(HorizontalAlignment.Right, vertical1.Origin),
                    VerticalAlignment.Bottom => new TraceableValue<HorizontalAlignment>(HorizontalAlignment.Left, vertical1.Origin),

                    _ => new TraceableValue<HorizontalAlignment>((HorizontalAlignment)vertical1.Value, vertical1.Origin)
                };

            // Covers quotient 0 and any other result of the division.
            default:
                return chainedProperty.ResolveContainer(ambientContext, calculations);
        }
    }
}
