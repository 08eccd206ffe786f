/*
 * Targets the labels attached to auxiliaries of one AuxiliaryType and is the label counterpart of
 * the per-type auxiliary target. The type is fixed at construction and drives equality, hashing
 * and the selector. The selector requires a node to be an auxiliary label annotation lying below a
 * node matched by that type's auxiliary selector. In the subset ordering it sits below the
 * all-auxiliary-labels target.
 */
using System;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;

namespace Dratanor.Oak.Core.Modification.Styling.Targets;

/// <summary>
/// Represents customization target of labels of all annotations of a specific auxiliary type.
/// </summary>
public sealed class AllAuxiliaryLabelsOfTypeCustomizationTarget :
    IAuxiliaryLabelTarget, IEquatable<AllAuxiliaryLabelsOfTypeCustomizationTarget>
{
    public AllAuxiliaryLabelsOfTypeCustomizationTarget(AuxiliaryType auxiliaryType)
    {
        AuxiliaryType = auxiliaryType;
    }

    /// <summary>
    /// The type of auxiliaries to be targeted.
    /// </summary>
    public AuxiliaryType AuxiliaryType { get; }
    
    public bool Equals(AllAuxiliaryLabelsOfTypeCustomizationTarget? other)
    {
        // A null argument leaves no value for the pattern, so it returns false.
        return other?.AuxiliaryType is {} type && type == AuxiliaryType;
    }

    /// <inheritdoc />
    public bool Equals(IStaticCustomizationTarget? other)
    {
        return other is AllAuxiliaryLabelsOfTypeCustomizationTarget o && Equals(o);
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Object equality accepts only this exact class before delegating to the typed overload,
        // whereas the sibling classes route through the interface overload.
        return obj is AllAuxiliaryLabelsOfTypeCustomizationTarget other && Equals(other);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // The seed differs from the per-type auxiliary target's seed, so for the same type the two
        // classes always hash differently.
        return 6948946 + (int)AuxiliaryType;
    }

    /// <inheritdoc />
    public ISyntaxNodeSelector GetSelector()
    {
        // AllSelector requires both parts: the node is an auxiliary label annotation, and it
        // descends from an auxiliary of this type, which keeps out labels of other types.
        return new AllSelector([
            new AnnotationTypeSelector<AuxiliaryLabelAnnotation>(), 
            new DescendantsOfSelector(AuxiliaryModule.AuxiliaryTypeToSelector(AuxiliaryType)),
        ]);
    }

    /// <inheritdoc />
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // Contained in a same-type label target or in the all-auxiliary-labels target; auxiliary
        // targets themselves are never supersets of label targets.
        return target switch
        {
            AllAuxiliaryLabelsOfTypeCustomizationTarget labelTarget => 
                labelTarget.AuxiliaryType == AuxiliaryType, 
            AllAuxiliaryLabelCustomizationTarget => true,
            _ => false,
        };
    }

    /// <summary>
    /// Serializer for <see cref="AllAuxiliaryLabelsOfTypeCustomizationTarget"/>.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<AllAuxiliaryLabelsOfTypeCustomizationTarget>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
            SkipConstructor = true;
            // The type is registered as member 0 under the property's name.
            RegisterMember<AuxiliaryType>(0, nameof(AuxiliaryType));
        }
    }
}
