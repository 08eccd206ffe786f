/*
 * Text criteria: an operator and a comparison text that become a TextValueSelector, bound to the
 * caller's data-pointer constraint.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Calculation;

/// <summary>
/// Criteria met by the nodes whose text compares with <see cref="Text"/> by the operator.
/// </summary>
public sealed record CalculatedValueCriteriaString(StringComparisonOperator Operator, string Text) : ICalculatedValueCriteria
{
    public ISyntaxNodeSelector GetSelector(DataPointerConstraint constraint) => new TextValueSelector(Operator, Text, constraint);

    /// <summary>
    /// Record equality compares Operator and Text, the text ordinally and case-sensitively;
    /// criteria of another type never match.
    /// </summary>
    public bool IsDataEqual(ICalculatedValueCriteria other) => other is CalculatedValueCriteriaString text && this == text;

    public sealed class Serializer : CompositeSerializer<CalculatedValueCriteriaString>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<StringComparisonOperator>(0, nameof(Operator));
            // Member ids 0 and 1 fix the stored order: Operator, then Text.
            RegisterMember<string>(1, nameof(Text));
        }
    }
}
