using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using System;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// Represents style customization for a specific connector auxiliary element
/// identified by its auxiliary key and from/to data point keys.
/// </summary>
/// <param name="auxiliaryKey">The auxiliary key identifying the auxiliary type.</param>
/// <param name="fromKey">The data point key of the connector's origin element.</param>
/// <param name="toKey">The data point key of the connector's target element.</param>
public sealed class ConnectorAuxiliaryCustomizationTarget(
    ModifierAuxiliaryKey auxiliaryKey,
    DataPointKey fromKey,
    DataPointKey toKey
    ) : IStaticCustomizationTarget
{
    /// <summary>
    /// Gets the auxiliary key identifying the type of auxiliary to customize.
    /// </summary>
    public ModifierAuxiliaryKey AuxiliaryKey { get; } = auxiliaryKey;

    /// <summary>
    /// Gets the data point key of the connector's origin element.
    /// </summary>
    public DataPointKey FromKey { get; } = fromKey;

    /// <summary>
    /// Gets the data point key of the connector's target element.
    /// </summary>
    public DataPointKey ToKey { get; } = toKey;

    #region Equals / GetHashCode

    /// <inheritdoc/>
    public bool Equals(IStaticCustomizationTarget? other)
    {
        // A target always equals itself, so the key comparisons can be skipped.
        if (ReferenceEquals(other, this))
            return true;

        if (other is not ConnectorAuxiliaryCustomizationTarget o)
            return false;

        // Both endpoints take part, so a connector from A to B and one from B to A are different
        // targets.
        return AuxiliaryKey.Equals(o.AuxiliaryKey)
            && FromKey.Equals(o.FromKey)
            && ToKey.Equals(o.ToKey);
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        // Any other object, including null, is not a customization target and so is never equal.
        if (obj == this) return true;
        if (obj is not IStaticCustomizationTarget a) return false;
        return Equals(a);
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
        // Combines the same three keys that Equals compares, so equal targets always give equal
        // hash codes.
        var hashCode = 177675745;
        hashCode = hashCode * -1521134295 + AuxiliaryKey.GetHashCode();
        hashCode = hashCode * -1521134295 + EqualityComparer<DataPointKey>.Default.GetHashCode(FromKey);
        hashCode = hashCode * -1521134295 + EqualityComparer<DataPointKey>.Default.GetHashCode(ToKey);
        return hashCode;
    }

    #endregion

    #region ISerializableStyleTarget

    /// <inheritdoc/>
    public ISyntaxNodeSelector GetSelector()
        => new SingleConnectorAuxiliarySelector(AuxiliaryKey, FromKey, ToKey);

    /// <inheritdoc/>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
        => target switch
        {
            SingleAuxiliaryCustomizationTarget t => t.AuxiliaryKey == AuxiliaryKey,
            ConnectorAuxiliaryCustomizationTarget t => Equals(t),
            Targets.AllAuxiliariesOfTypeCustomizationTarget t => t.AuxiliaryType == SyntaxStructure.Annotations.AuxiliaryType.Connector,
            Targets.AllAuxiliariesCustomizationTarget => true,
            _ => false,
        };

    #endregion

    /// <summary>
    /// Serializer for <see cref="ConnectorAuxiliaryCustomizationTarget"/>.
    /// Skips the constructor when deserializing.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<ConnectorAuxiliaryCustomizationTarget>
    {
        /// <summary>
        /// Members are matched by the indices 0 to 2, so stored data stays readable only while each
        /// index keeps its member.
        /// </summary>
        protected override void Configure()
        {
            // With the constructor skipped, the properties are filled from the registered members
            // alone.
            SkipConstructor = true;

            RegisterMember<ModifierAuxiliaryKey>(0, nameof(ConnectorAuxiliaryCustomizationTarget.AuxiliaryKey));
            RegisterMember<DataPointKey>(1, nameof(ConnectorAuxiliaryCustomizationTarget.FromKey));
            RegisterMember<DataPointKey>(2, nameof(ConnectorAuxiliaryCustomizationTarget.ToKey));
        }
    }
}
