/*
 * Selects nodes carrying a ConnectorAuxiliaryAnnotation; the target holds no state, so every
 * instance equals every other and all of them share one hash code.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllConnectorsAuxiliaryCustomizationTarget : IStaticCustomizationTarget, IEquatable<IStaticCustomizationTarget>,
    IEquatable<AllConnectorsAuxiliaryCustomizationTarget>
{
    // -------------------------------------------------------------------------------------------------------------
    public sealed class Serializer : CompositeSerializer<AllConnectorsAuxiliaryCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }

    /// <summary>
    /// Any non-null instance is equal, because there are no fields to compare.
    /// </summary>
    public bool Equals(AllConnectorsAuxiliaryCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        return true;
    }

    public bool Equals(IStaticCustomizationTarget? other)
    {
        // The as cast turns any other target type into null, which the typed overload reports as
        // unequal.
        return Equals(other as AllConnectorsAuxiliaryCustomizationTarget);
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as AllConnectorsAuxiliaryCustomizationTarget);
    }

    public override int GetHashCode()
    {
        // A fixed value agrees with Equals, because every instance equals every other.
        return -989480313;
    }

    public ISyntaxNodeSelector GetSelector()
    {
        return new AnnotationTypeSelector<ConnectorAuxiliaryAnnotation>();
    }

    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // Only another connector target contains this one; broader label targets are not accepted.
        if (target is AllConnectorsAuxiliaryCustomizationTarget)
        {
            return true;
        }

        return false;
    }
}
