/*
 * Targets the connectors between stacked series as a fieldless styling target, with
 * StackedSeriesConnectorSelector doing the node matching and a fixed hash matching the class-only
 * equality.
 */
namespace Dratanor.Oak.Core.Modification.Styling;

using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

public sealed class StackedSeriesConnectorCustomizationTarget : IStaticCustomizationTarget
{
    /// <summary>
    /// With no fields to tell instances apart, any instance of this class equals any other.
    /// </summary>
    public bool Equals(IStaticCustomizationTarget? other) => ReferenceEquals(other, this) || other is StackedSeriesConnectorCustomizationTarget;

    public override bool Equals(object? obj) => obj is IStaticCustomizationTarget casted && Equals(casted);

    /// <summary>
    /// A constant hash is enough, because all instances are equal.
    /// </summary>
    public override int GetHashCode() => -1351954762;

    public ISyntaxNodeSelector GetSelector() => new StackedSeriesConnectorSelector();

    /// <summary>
    /// Only another stacked series connector target covers this one; no broader target is accepted.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target switch
    {
        StackedSeriesConnectorCustomizationTarget => true,
        _ => false
    };
    public sealed class Serializer : CompositeSerializer<StackedSeriesConnectorCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
