/*
 * Adapts an IBaselineAlignmentValue to the property-value interface. Resolving passes the chained
 * property's path, the chained property, the ambient context and the calculations to the wrapped
 * value; the property collection is not used.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Values;

using Dratanor.Elements.Text;

public sealed class BaselineAlignmentPropertyValue : ISyntaxPropertyValue<BaselineAlignment>
{
    public BaselineAlignmentPropertyValue(IBaselineAlignmentValue baselineAlignmentValue)
    {
        this.BaselineAlignmentValue = baselineAlignmentValue;
    }

    public IBaselineAlignmentValue BaselineAlignmentValue { get; }

    public ITraceableValue<BaselineAlignment> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<BaselineAlignment> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
        => this.BaselineAlignmentValue.Resolve(chainedProperty.Path, chainedProperty, ambientContext, calculations);
}
