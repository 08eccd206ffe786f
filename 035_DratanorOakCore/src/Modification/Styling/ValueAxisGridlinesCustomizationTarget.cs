/*
 * Targets the value axis gridlines as a fieldless styling target selected by
 * ValueAxisGridlineSelector.
 */
namespace Dratanor.Oak.Core.Modification.Styling;

using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

public sealed class ValueAxisGridlinesCustomizationTarget : IStaticCustomizationTarget
{
    /// <summary>
    /// With no fields, every instance equals every other, and the constant hash fits that.
    /// </summary>
    public bool Equals(IStaticCustomizationTarget? other) => ReferenceEquals(other, this) || other is ValueAxisGridlinesCustomizationTarget;

    public override bool Equals(object? obj) => obj is IStaticCustomizationTarget casted && Equals(casted);

    public override int GetHashCode() => -1212111560;

    public ISyntaxNodeSelector GetSelector() => new ValueAxisGridlineSelector();

    /// <summary>
    /// Covered by the all-gridlines target and by any other instance of this class.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target switch
    {
        AllGridlinesCustomizationTarget => true,
        ValueAxisGridlinesCustomizationTarget => true,
        _ => false
    };
    public sealed class Serializer : CompositeSerializer<ValueAxisGridlinesCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
