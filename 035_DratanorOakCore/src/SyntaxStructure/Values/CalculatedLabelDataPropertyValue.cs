/*
 * Produces label text by finding the closest label annotation on the chained property's path. It
 * then runs the supplied label calculation on that annotation with the ambient context, property
 * collection and calculations. Without such an annotation the result is empty text, and the
 * chained value itself is never resolved.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Values;

using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

public class CalculatedLabelDataPropertyValue : ISyntaxPropertyValue<Text>
{
    public CalculatedLabelDataPropertyValue(ILabelCalculation labelCalculation)
    {
        this.LabelCalculation = labelCalculation;
    }

    public ILabelCalculation LabelCalculation { get; }

    public ITraceableValue<Text> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Text> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        var closest = chainedProperty.Path.GetClosest<ILabelAnnotation>();
        if (closest is null)
        {
            return TraceableValue.Default(Text.Empty);
        }

        return TraceableValue.Default(this.LabelCalculation.Calculate(closest, ambientContext, properties, calculations));
    }
}
