/*
 * Defines a styling target with no state that selects nodes carrying TotalLabelSyntaxAnnotation.
 * It counts as contained both in itself and in the general all-labels target, whose AnySelector
 * also lists TotalLabelSyntaxAnnotation.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllTotalLabelsCustomizationTarget : IStaticCustomizationTarget
{
    public AllTotalLabelsCustomizationTarget(){}

    public bool Equals(IStaticCustomizationTarget? other) => other is AllTotalLabelsCustomizationTarget;

    /// <summary>
    /// Returns early on the same reference; null or a non-target object gives false.
    /// </summary>
    public override bool Equals(object? obj) =>
        obj == this || obj is IStaticCustomizationTarget other && Equals(other);

    /// <summary>
    /// Fixed hash, consistent with every instance being equal.
    /// </summary>
    public override int GetHashCode() => -121295601;

    public ISyntaxNodeSelector GetSelector() => new AnnotationTypeSelector<TotalLabelSyntaxAnnotation>();

    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // For example, IsSubsetOf(new AllLabelsCustomizationTarget()) returns true, and
        // IsSubsetOf(new AllValueAxisLabelCustomizationTarget()) returns false.
        return target is AllLabelsCustomizationTarget or AllTotalLabelsCustomizationTarget;
    }

    public sealed class Serializer : CompositeSerializer<AllTotalLabelsCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
