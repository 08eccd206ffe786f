/*
 * A stateless target that selects every node carrying an origo line annotation, whatever its
 * direction. All instances are equal and share one constant hash. It is a subset only of itself.
 */
namespace Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Targets the origo line separating positive and negetive coords in one or 
/// more axises.
/// </summary>
public sealed class OrigoLineCustomizationTarget : IStaticCustomizationTarget
{
    public sealed class Serializer : CompositeSerializer<OrigoLineCustomizationTarget>
    {
        /// <summary>
        /// Nothing is serialized because equality and selection depend on no data.
        /// </summary>
        protected override void Configure() => SkipConstructor = true;
    }

    /// <inheritdoc/>
    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (other == this) return true;
        if (other is null) return false;
        return other is OrigoLineCustomizationTarget;
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        if (obj == this) return true;
        if (obj is null) return false;
        if (obj is not IStaticCustomizationTarget other) return false;
        return Equals(other);
    }

    /// <inheritdoc/>
    public override int GetHashCode() => -1212111560;

    /// <inheritdoc/>
    public ISyntaxNodeSelector GetSelector()
    {
        return new AnnotationTypeSelector<OrigoLineAnnotation>();
    }

    /// <inheritdoc/>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    { 
        // Containment runs one way. The direction-specific origo target reports itself a subset of
        // this one, but this check accepts only this type.
        if (target is OrigoLineCustomizationTarget)
            return true;
        return false;
    }
}
