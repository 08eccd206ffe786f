namespace Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

/// <summary>
/// Represents customization target that can target fill-type customization applied to origo line graphics.
/// </summary>
public sealed class OrigoLineFillCustomizationTarget : IStaticCustomizationTarget
{
    /// <summary>
    /// The selector holds no per-instance state, so one shared instance is returned from
    /// GetSelector.
    /// </summary>
    private static readonly AnnotationTypeSelector<OrigoFillGraphicsAnnotation> s_selector = new();

    /// <summary>
    /// Creates an origo line fill customization target.
    /// </summary>
    public OrigoLineFillCustomizationTarget() { }

    /// <inheritdoc/>
    public bool Equals(IStaticCustomizationTarget? other)
    {
        // There is no null check here because a null argument simply fails the type test and
        // returns false.
        if (other == this) return true;
        return other is OrigoLineFillCustomizationTarget;
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        if (obj == this) return true;
        // Non-target objects return false before the typed overload is reached.
        return obj is IStaticCustomizationTarget t && Equals(t);
    }

    /// <inheritdoc/>
    public override int GetHashCode() => 20261002;

    /// <inheritdoc/>
    public ISyntaxNodeSelector GetSelector() => s_selector;

    /// <inheritdoc/>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target is OrigoLineFillCustomizationTarget;

    /// <summary>
    /// Serializer for <see cref="OrigoLineFillCustomizationTarget"/>.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<OrigoLineFillCustomizationTarget>
    {
        /// <summary>
        /// The class has no members to register, so deserialization creates the object without
        /// running a constructor.
        /// </summary>
        protected override void Configure() => SkipConstructor = true;
    }
}
