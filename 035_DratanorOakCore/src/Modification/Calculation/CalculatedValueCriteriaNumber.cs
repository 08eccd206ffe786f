/*
 * Numeric criteria: an operator and a threshold that become a NumberValueSelector, bound to
 * whatever data-pointer constraint the caller passes.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Calculation;

/// <summary>
/// Criteria met by the nodes whose number values compare with <see cref="Value"/> by the operator.
/// </summary>
public sealed record CalculatedValueCriteriaNumber(NumberValueFilterOperator Operator, double Value) : ICalculatedValueCriteria
{
    /// <summary>
    /// A new selector is built on every call; the record holds no state of its own besides Operator
    /// and Value.
    /// </summary>
    public ISyntaxNodeSelector GetSelector(DataPointerConstraint constraint) => new NumberValueSelector(Operator, Value, constraint);

    /// <summary>
    /// Record equality covers Operator and Value, and criteria of any other type are never equal.
    /// </summary>
    public bool IsDataEqual(ICalculatedValueCriteria other) => other is CalculatedValueCriteriaNumber number && this == number;

    public sealed class Serializer : CompositeSerializer<CalculatedValueCriteriaNumber>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<NumberValueFilterOperator>(0, nameof(Operator));
            RegisterMember<double>(1, nameof(Value));
        }
    }
}
