/*
 * Wraps another styling target so that it addresses the text inside the nodes that target selects.
 * Equality, the selector and the subset test all defer to the wrapped target, and instances come
 * only from Create. The nested Serializer stores the wrapped target as its only member.
 */
namespace Dratanor.Oak.Core.Modification.Styling;

using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

public sealed class TextWithinCustomizationTarget : IStaticCustomizationTarget
{
    private readonly IStaticCustomizationTarget _parentTarget;

    public static TextWithinCustomizationTarget Create(IStaticCustomizationTarget target) => new(target);

    private TextWithinCustomizationTarget(IStaticCustomizationTarget parentTarget)
    {
        this._parentTarget = parentTarget;
    }

    public IStaticCustomizationTarget ParentTarget => _parentTarget;

    public bool Equals(IStaticCustomizationTarget? other)
    {
        // Two wrappers are equal when their wrapped targets are equal. A null or any other kind
        // gives false through the pattern match.
        if (other is TextWithinCustomizationTarget twti)
        {
            return _parentTarget.Equals(twti._parentTarget);
        }
        else
        {
            return false;
        }
    }

    public override bool Equals(object? obj) => obj is IStaticCustomizationTarget stct && Equals(stct);

    public override int GetHashCode()
    {
        // A constant hash keeps equal wrappers hashing alike whatever they wrap, at the cost of
        // putting every wrapper in one hash bucket.
        return 23171;
    }

    /// <summary>
    /// The wrapped target's selector is built on each call and handed to TextWithinSelector.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() => new TextWithinSelector(_parentTarget.GetSelector());

    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // The subset relation holds only between wrappers and follows the wrapped targets. For
        // example, text within a single marker is a subset of text within all series markers
        // because the marker targets are.
        if (target is TextWithinCustomizationTarget twtt)
        {
            return _parentTarget.IsSubsetOf(twtt._parentTarget);
        }
        return false;
    }
    public sealed class Serializer : CompositeSerializer<TextWithinCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // The wrapped target is member 0, registered under the private field's name.
            RegisterMember<IStaticCustomizationTarget>(0, "_parentTarget");
        }
    }
}
