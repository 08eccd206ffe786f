/*
 * Combines several customization targets into one, whose selector is an AllSelector over the
 * selectors of all inner targets. Instances come only from the Create factories. The serializer
 * writes the inner array through the _targets field name. Equals and IsSubsetOf return false for
 * every argument.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllCompositionCustomizationTarget : IStaticCustomizationTarget, IEquatable<IStaticCustomizationTarget>
{
    // -------------------------------------------------------------------------------------------------------------
    public sealed class Serializer : CompositeSerializer<AllCompositionCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // The member is registered by field name, because the array is exposed only through
            // the read-only Targets property.
            RegisterMember<ImmutableArray<IStaticCustomizationTarget>>(0, "_targets");
        }
    }

    private readonly ImmutableArray<IStaticCustomizationTarget> _targets;
    /// <summary>
    /// This stays null until the first GetSelector call, which builds it once; later calls reuse
    /// it.
    /// </summary>
    private AllSelector? _selector;


    public static AllCompositionCustomizationTarget Create(IEnumerable<IStaticCustomizationTarget> targets)
    {
        // ToImmutableArray copies the sequence, so later changes to the caller's collection do not
        // reach the target.
        return new AllCompositionCustomizationTarget(targets.ToImmutableArray());
    }

    public static AllCompositionCustomizationTarget Create(params ImmutableArray<IStaticCustomizationTarget> targets)
    {
        return new AllCompositionCustomizationTarget(targets);
    }

    private AllCompositionCustomizationTarget(ImmutableArray<IStaticCustomizationTarget> targets)
    {
        _targets = targets;
    }

    public ImmutableArray<IStaticCustomizationTarget> Targets => _targets;

    /// <summary>
    /// Reports false for every argument, including this instance itself.
    /// </summary>
    public bool Equals(IStaticCustomizationTarget? other)
    {
        return false;
    }

    public ISyntaxNodeSelector GetSelector()
    {
        // Each inner target contributes its own selector, in the order of Targets.
        _selector ??= new AllSelector(_targets.Select(x => x.GetSelector()).ToArray());
        return _selector;
    }

    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // No target, not even another composition, is treated as containing this one.
        return false;
    }
}
