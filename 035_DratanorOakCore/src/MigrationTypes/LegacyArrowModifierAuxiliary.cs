/*
 * Keeps an arrow auxiliary, made of a key and two interaction points, readable through its
 * serializer while it acts as an inert modifier auxiliary. Apply returns the syntax package
 * untouched, so the arrow adds nothing to a plot. Equality and key replacement come from the
 * record struct's value semantics.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.MigrationTypes;

[Obsolete($"This class is kept to support migrations")]
public readonly record struct LegacyArrowModifierAuxiliary(
    ModifierAuxiliaryKey Key,
    IAuxiliaryShapeInteractionPoint From,
    IAuxiliaryShapeInteractionPoint To) : IModifierAuxiliary
{
    public AuxiliaryType AuxiliaryType => AuxiliaryType.Arrow;

    public string Description => "Arrow";

    public ISyntaxPackage Apply(ISyntaxPackage package, PlotDefinitionProducer owner, IPlotSyntaxAnnotation plotAnnotation, ISyntaxNodeSelector plotNodeSelector, StaticPlotStyle plotStyle)
    {
        return package;
    }

    public bool IsDataEqual(IModifierAuxiliary other)
    {
        // Resolves to the record struct's Equals(object), which is true only when other is a
        // LegacyArrowModifierAuxiliary whose Key, From and To compare equal.
        return Equals(other);
    }

    public IModifierAuxiliary WithKey(ModifierAuxiliaryKey key)
    {
        // Returns a copy in which the From and To references are carried over unchanged.
        return this with { Key = key };
    }

    public sealed class Serializer : CompositeSerializer<LegacyArrowModifierAuxiliary>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // BEGIN GENERATED REGION
            RegisterMember<ModifierAuxiliaryKey>(0, nameof(Key));
            RegisterMember<IAuxiliaryShapeInteractionPoint>(1, nameof(From));
            RegisterMember<IAuxiliaryShapeInteractionPoint>(2, nameof(To));
            // END GENERATED REGION
        }
    }
}
