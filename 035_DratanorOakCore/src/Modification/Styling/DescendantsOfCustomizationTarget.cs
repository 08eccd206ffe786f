/*
 * Wraps another styling target and selects the descendants of whatever that target selects.
 * Objects are created only through Create, because the constructor is private. Equality, the
 * selector and IsSubsetOf all delegate to the wrapped target, and the nested Serializer stores
 * that target through its private field.
 */
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using System;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// A <see cref="IStaticCustomizationTarget"/> which chooses the children of the elements
/// in the wrapped target.
/// </summary>
public sealed class DescendantsOfCustomizationTarget : IStaticCustomizationTarget
{
    #region Fields

    private readonly IStaticCustomizationTarget _parentTarget;

    #endregion

    #region Constructor

    public static DescendantsOfCustomizationTarget Create(IStaticCustomizationTarget target)
        => new(target);

    private DescendantsOfCustomizationTarget(IStaticCustomizationTarget parentTarget)
    {
        _parentTarget = parentTarget;
    }

    public IStaticCustomizationTarget ParentTarget => _parentTarget;

    #endregion

    #region ISerializableStyleTarget

    /// <summary>
    /// A null or a target of another type yields false; otherwise the wrapped targets are compared.
    /// </summary>
    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (other is not DescendantsOfCustomizationTarget t) return false;
        return _parentTarget.Equals(t._parentTarget);
    }

    public override bool Equals(object? obj)
    {
        return obj is IStaticCustomizationTarget a && Equals(a);
    }

    /// <summary>
    /// Every instance returns the same value, so equal instances always agree on hash and hash sets
    /// tell them apart only through Equals.
    /// </summary>
    public override int GetHashCode()
    {
        return 784651;
    }

    public ISyntaxNodeSelector GetSelector()
        => new DescendantsOfSelector(_parentTarget.GetSelector());

    /// <summary>
    /// This wrapper is covered only by another descendants wrapper whose wrapped target covers the
    /// one inside this wrapper.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        if (target is not DescendantsOfCustomizationTarget t)
            return false;
        return _parentTarget.IsSubsetOf(t._parentTarget);
    }

    #endregion

    /// <summary>
    /// Custom serializer for <see cref="DescendantsOfCustomizationTarget"/>.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<DescendantsOfCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // The private field is registered by name, so renaming it changes the member name the
            // serializer looks for.
            RegisterMember<IStaticCustomizationTarget>(0, nameof(_parentTarget));
        }
    }
}
