/*
 * Styling target for one auxiliary shape, identified by its AuxiliaryShapeKey and selected through
 * AuxiliaryShapeSelector.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors.AuxiliaryShapes;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling.Targets;

public readonly record struct SingleAuxiliaryShapeCustomizationTarget(AuxiliaryShapeKey Key) : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => other is SingleAuxiliaryShapeCustomizationTarget t && this == t;
    public ISyntaxNodeSelector GetSelector() => new AuxiliaryShapeSelector(Key);
    /// <summary>
    /// Contained only in a target with an equal Key or in the all-shapes target. A per-type target
    /// returns false even when the keyed shape has that type, because only target kinds and keys
    /// are compared.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target switch
    {
        SingleAuxiliaryShapeCustomizationTarget t => this == t,
        AllAuxiliaryShapesCustomizationTarget => true,
        _ => false,
    };

    public sealed class Serializer : CompositeSerializer<SingleAuxiliaryShapeCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<AuxiliaryShapeKey>(0u, "Key");
        }
    }
}
