/*
 * Defines a styling target with no state that selects nodes carrying ValueAxisLabelAnnotation. It
 * counts as contained in itself and in the general all-labels target.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllValueAxisLabelCustomizationTarget : IStaticCustomizationTarget
{
    public AllValueAxisLabelCustomizationTarget()
    {}

    public bool Equals(IStaticCustomizationTarget? other) => other is AllValueAxisLabelCustomizationTarget;

    /// <summary>
    /// Returns early on the same reference; otherwise the interface overload decides, and null
    /// gives false.
    /// </summary>
    public override bool Equals(object? obj) =>
        obj == this || obj is IStaticCustomizationTarget other && Equals(other);

    /// <summary>
    /// A fixed hash matches an Equals that treats all instances as equal.
    /// </summary>
    public override int GetHashCode() => -1212999560;

    public ISyntaxNodeSelector GetSelector() => new AnnotationTypeSelector<ValueAxisLabelAnnotation>();

    /// <summary>
    /// For example, IsSubsetOf(new AllLabelsCustomizationTarget()) is true, while IsSubsetOf(new
    /// AllValueAxisCustomizationTarget()) is false.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        return target is AllLabelsCustomizationTarget or AllValueAxisLabelCustomizationTarget;
    }

    public sealed class Serializer : CompositeSerializer<AllValueAxisLabelCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
