/*
 * Defines two auxiliary-shape interaction points, each with its own serializer. One holds an
 * absolute Vector2 position, and the other refers to an auxiliary shape by key. Both serializers
 * skip the constructor and register members by numeric tag.
 */
using Dratanor.Library.Serializable;
using Dratanor.Library.Serializable.Migrators;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.PlotRendering;

public record struct AbsolutePositionInteractionPoint(System.Numerics.Vector2 Position) : IAuxiliaryShapeInteractionPoint
{
    /// <summary>
    /// Convenience factory that packs the two coordinates into the position vector.
    /// </summary>
    public static AbsolutePositionInteractionPoint Create(float x, float y) =>
        new AbsolutePositionInteractionPoint(new System.Numerics.Vector2(x, y));

    public sealed class Serializer : CompositeSerializer<AbsolutePositionInteractionPoint>
    {
        /// <summary>
        /// Setup message with members.
        /// </summary>
        protected override void Configure()
        {
            base.SkipConstructor = true;
            base.RegisterMember<System.Numerics.Vector2>(0u, "Position");
        }
    }
}

public record struct AuxiliaryShapeRelativeInteractionPoint(AuxiliaryShapeKey Key) : IAuxiliaryShapeInteractionPoint
{
    public sealed class Serializer : CompositeSerializer<AuxiliaryShapeRelativeInteractionPoint>
    {
        /// <summary>
        /// Setup message with members.
        /// </summary>
        protected override void Configure()
        {
            base.SkipConstructor = true;
            // Tag 0 held a ModifierAuxiliaryKey in older data and stays registered only so Migrate
            // can read it. The current key lives under tag 1.
            base.RegisterMigration<ModifierAuxiliaryKey>(0u);
            base.RegisterMember<AuxiliaryShapeKey>(1u, "Key");
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Converts the old tag-0 key into an AuxiliaryShapeKey that carries the same Id, and
            // stores it under tag 1.
            message.Migrate<ModifierAuxiliaryKey, AuxiliaryShapeKey>(0u, 1u, (ModifierAuxiliaryKey oldKey) => new AuxiliaryShapeKey(oldKey.Id));
        }
    }
}
