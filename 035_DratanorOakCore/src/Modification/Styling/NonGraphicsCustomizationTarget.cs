/*
 * A stateless customization target that matches the syntax nodes not picked by the graphics-mode
 * selector, by wrapping that selector in a negation. Every instance equals any other and shares
 * one fixed hash code. It counts only itself as a superset.
 */
namespace Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Targets non-graphics elements (i.e. elements that are not used directly when rendering graphics)
/// </summary>
public sealed class NonGraphicsCustomizationTarget : IStaticCustomizationTarget
{
    public static NonGraphicsCustomizationTarget Create() => new();
    
    public sealed class Serializer : CompositeSerializer<NonGraphicsCustomizationTarget>
    {
        protected override void Configure() => SkipConstructor = true;
    }

    /// <summary>
    /// The constructor is private, so instances come only from Create or from the serializer, which
    /// skips constructors.
    /// </summary>
    private NonGraphicsCustomizationTarget() { }

    public bool Equals(IStaticCustomizationTarget? other) => other is NonGraphicsCustomizationTarget;

    public bool Equals(NonGraphicsCustomizationTarget? other) => true;

    public override bool Equals(object? other) => other is NonGraphicsCustomizationTarget;

    /// <inheritdoc/>
    public override int GetHashCode() => 231237;

    /// <inheritdoc/>
    public ISyntaxNodeSelector GetSelector() => new NotSelector(new GraphicsModeSelector());

    /// <inheritdoc/>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target is NonGraphicsCustomizationTarget;
}
