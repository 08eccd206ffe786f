/*
 * Resolves a baseline alignment from the data found at the chained property's path, using the
 * alignment of that content's text style. When there is no data, no style, or no alignment set on
 * the style, it falls back to the chained property's own resolved value. Resolve wraps the result
 * as a default traceable value.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Values;

using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Text;
using Dratanor.Oak.Core.SyntaxStructure;

public sealed class BaselineAlignmentFromDataValue : IBaselineAlignmentValue
{
    private static BaselineAlignment ResolveCore(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<BaselineAlignment> chainedProperty,
        ISyntaxCalculationResultCollection calculations)
    {
        var content = DataPointer.GetData(chainedProperty.Path, ambientContext);
        var style = content?.TextStyleForContent();

        if (style?.BaselineAlignment is BaselineAlignment baselineAlignment)
        {
            return baselineAlignment;
        }

        return chainedProperty.ResolveValue(ambientContext, calculations);
    }

    /// <summary>
    /// The type holds no state, so all instances compare equal and share one constant hash code.
    /// </summary>
    public override Boolean Equals(Object obj) => obj is BaselineAlignmentFromDataValue;

    public override Int32 GetHashCode() => 1;

    public TraceableValue<BaselineAlignment> Resolve(
        ISyntaxNodePath path,
        ISyntaxChainedValueResolver<BaselineAlignment> chainedProperty,
        ISyntaxAmbientContext ambientContext,
        ISyntaxCalculationResultCollection calculations)
        => TraceableValue.Default(ResolveCore(ambientContext, chainedProperty, calculations));
}
