/*
 * Resolves a baseline alignment by preferring the value set in the data's text style at the
 * chained property's path, and otherwise deferring to the chained resolver.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Text;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

/// <summary>
/// A baseline alignment  property value read from the data, if present.
/// </summary>
public sealed class BaselineAlignmentFromDataPropertyValue : ISyntaxPropertyValue<BaselineAlignment>
{
    /// <inheritdoc/>
    public ITraceableValue<BaselineAlignment> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<BaselineAlignment> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        var textStyle = DataPointer.GetData(chainedProperty.Path, ambientContext)?.TextStyleForContent();
        // Only a style that actually sets the alignment wins; missing data, a missing style or an
        // unset alignment all fall through to the chained value.
        if (textStyle?.BaselineAlignment is not null)
        {
            return TraceableValue.Default(textStyle.BaselineAlignment.Value);
        }

        return TraceableValue.Default(chainedProperty.ResolveValue(ambientContext, calculations));
    }
}
