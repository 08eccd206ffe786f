/*
 * Identifies the connector of a dumbbell chart for one category as a styling target, selecting by
 * category key alone. As a record it also has generated value equality and hashing over
 * CategoryKey, alongside the hand-written Equals for the target interface. IsSubsetOf accepts the
 * all-connectors target, composites whose members all cover it, and equal connector targets.
 */
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using System;
using System.Linq;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// Represents a specific dumbbell chart connector.
/// </summary>
public sealed record DumbbellConnectorCustomizationTarget(
        StructureDimensionKey CategoryKey
        ) : IStaticCustomizationTarget
{
    #region Public Methods

    #region Equals / GetHashCode

    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this)) return true;

        if (other is null) return false;

        return other is DumbbellConnectorCustomizationTarget o
            && CategoryKey.Equals(o.CategoryKey);
    }

    #endregion

    #region ISerializableStyleTarget

    public ISyntaxNodeSelector GetSelector()
        => new DescendantOfCategorySelector(CategoryKey);

    /// <summary>
    /// For a composite, each member must cover this connector, and an empty composite yields true;
    /// for any other type the call resolves to Equals(IStaticCustomizationTarget), so only a
    /// connector with the same category key matches.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
        => target switch
        {
            AllDumbbellConnectorCustomizationTarget => true,
            CompositeCustomizationTarget t
               => t.Targets.All(x => IsSubsetOf(x)),
            _ => Equals(target),
        };

    #endregion

    #endregion

    /// <summary>
    /// Serializer for <see cref="DumbbellConnectorCustomizationTarget"/>.
    /// Skips the constructor when deserializing.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<DumbbellConnectorCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<StructureDimensionKey>(0, nameof(DumbbellConnectorCustomizationTarget.CategoryKey));
        }
    }
}
