/*
 * Narrows the auxiliary styling target to one AuxiliaryType value, which the constructor fixes and
 * every other member reads. Equality and hashing depend only on that value. GetSelector turns it
 * into a node selector through AuxiliaryModule, and GetAuxiliaryLabelCustomizationTarget produces
 * the label target for the same type. In the subset ordering it sits below the all-auxiliaries
 * target.
 */
using System;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;

namespace Dratanor.Oak.Core.Modification.Styling.Targets;

/// <summary>
/// Represents customization target of all annotations of a specific auxiliary type.
/// </summary>
public sealed class AllAuxiliariesOfTypeCustomizationTarget :
    IAuxiliaryStaticCustomizationTarget, IEquatable<AllAuxiliariesOfTypeCustomizationTarget>
{
    public AllAuxiliariesOfTypeCustomizationTarget(AuxiliaryType type)
    {
        AuxiliaryType = type;
    }

    /// <summary>
    /// The type of auxiliaries to be targeted.
    /// </summary>
    public AuxiliaryType AuxiliaryType { get; }
    
    public bool Equals(AllAuxiliariesOfTypeCustomizationTarget? other)
    {
        // The null-conditional gives no value for a null argument, so the pattern fails and the
        // result is false; otherwise the two types are compared.
        return other?.AuxiliaryType is {} type && type == AuxiliaryType;
    }

    /// <inheritdoc />
    public bool Equals(IStaticCustomizationTarget? other)
    {
        return other is AllAuxiliariesOfTypeCustomizationTarget o && Equals(o);
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        return Equals(obj as IStaticCustomizationTarget);
    }
    
    /// <inheritdoc />
    public IStaticCustomizationTarget GetAuxiliaryLabelCustomizationTarget()
    {
        return new AllAuxiliaryLabelsOfTypeCustomizationTarget(AuxiliaryType);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Adds the type's numeric value to a fixed seed, so equal types give equal hashes; for
        // example, a value of 2 gives -65066707.
        return -65066709 + (int)AuxiliaryType;
    }
    
    /// <inheritdoc />
    public ISyntaxNodeSelector GetSelector()
    {
        return AuxiliaryModule.AuxiliaryTypeToSelector(AuxiliaryType);
    }

    /// <inheritdoc />
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // Contained in a target of the same type or in the all-auxiliaries target; a different
        // type or any other target class gives false.
        return target switch
        {
            AllAuxiliariesOfTypeCustomizationTarget auxTarget => Equals(auxTarget), 
            AllAuxiliariesCustomizationTarget => true,
            _ => false,
        };
    }

    /// <summary>
    /// Serializer for <see cref="AllAuxiliariesOfTypeCustomizationTarget"/>.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<AllAuxiliariesOfTypeCustomizationTarget>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
            SkipConstructor = true;
            // Registers the type as member 0 under the property's name, so renaming the property
            // changes the registered name.
            RegisterMember<AuxiliaryType>(0, nameof(AuxiliaryType));
        }
    }
}
