/*
 * Targets every auxiliary in a chart as one stateless styling target. GetSelector matches nodes
 * that carry any IAuxiliarySyntaxAnnotation, and GetAuxiliaryLabelCustomizationTarget returns the
 * matching target for those auxiliaries' labels. The class holds no data, so all instances are
 * interchangeable, and the equality methods, the constant hash and the member-less serializer all
 * follow from that.
 */
using System;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;

namespace Dratanor.Oak.Core.Modification.Styling.Targets;

/// <summary>
/// Represents customization target for all auxiliaries in a chart.
/// </summary>
public sealed class AllAuxiliariesCustomizationTarget :
    IAuxiliaryStaticCustomizationTarget, IEquatable<AllAuxiliariesCustomizationTarget>
{
    /// <summary>
    /// Any two instances are equal because the type has no fields to compare.
    /// </summary>
    public bool Equals(AllAuxiliariesCustomizationTarget? other)
    {
        return true;
    }

    /// <inheritdoc />
    public bool Equals(IStaticCustomizationTarget? other)
    {
        return other is AllAuxiliariesCustomizationTarget o && Equals(o);
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        return Equals(obj as IStaticCustomizationTarget);
    }
    
    /// <inheritdoc />
    public IStaticCustomizationTarget GetAuxiliaryLabelCustomizationTarget()
    {
        return new AllAuxiliaryLabelCustomizationTarget();
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // A fixed hash keeps equal instances hashing alike, as equality requires.
        return -4246799;
    }

    /// <inheritdoc />
    public ISyntaxNodeSelector GetSelector()
    {
        return new AnnotationTypeSelector<IAuxiliarySyntaxAnnotation>();
    }

    /// <inheritdoc />
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // Only another all-auxiliaries target contains this one, so a per-type auxiliary target is
        // never reported as a superset.
        return target is AllAuxiliariesCustomizationTarget;
    }
    
    /// <summary>
    /// Serializer for <see cref="AllAuxiliariesCustomizationTarget"/>.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<AllAuxiliariesCustomizationTarget>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
            // No members are registered because the type carries no state.
            SkipConstructor = true;
        }
    }
}
