using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Calculation;

/// <summary>
/// Criteria that every node meets: the fallback condition of a calculated value, given to whatever no other condition
/// takes.
/// </summary>
public sealed class CalculatedValueCriteriaEverything : ICalculatedValueCriteria
{
    public static CalculatedValueCriteriaEverything Instance { get; } = new();

    private CalculatedValueCriteriaEverything()
    {
    }

    public ISyntaxNodeSelector GetSelector(DataPointerConstraint constraint) => AllSelector.Empty;

    public bool IsDataEqual(ICalculatedValueCriteria other) => other is CalculatedValueCriteriaEverything;

    public sealed class Serializer : CompositeSerializer<CalculatedValueCriteriaEverything>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
