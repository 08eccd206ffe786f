namespace Dratanor.Oak.Core.SyntaxStructure.Values;

using System.Globalization;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

/// <summary>
/// The text of a counter's label: the counter's own content, or its number (the order it was inserted in) while it
/// has none. Outside a counter the label is empty.
/// </summary>
public sealed class CounterLabelDataPropertyValue : ISyntaxPropertyValue<Text>
{
    public ITraceableValue<Text> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Text> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        var counter = chainedProperty.Path.GetClosest<CounterAuxiliaryShapeAnnotation>();
        if (counter is null)
        {
            return TraceableValue.Default(Text.Empty);
        }

        var annotation = counter.Annotation;
        return TraceableValue.Default(annotation.Content is { IsEmpty: false } content
            ? content
            : Text.FromString(annotation.InsertionNumber.ToString(CultureInfo.InvariantCulture)));
    }
}
