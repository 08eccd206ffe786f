namespace Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Target for secondary value axis labels.
/// 
/// Background: Waterfall charts can display multiple value axises for each 
/// chart direction, but only one axis label can be displayed pr chart direction.
/// 
/// Load comments: Specifying multiple categories when loading this target will
/// not work well when mulitple secondary value axises have been configured,
/// since there are more than one secondary value axis. Using two secondary value
/// axis targets with different labels will only render one of the labels.
/// </summary>
public sealed class SecondaryValueAxisLabelCustomizationTarget : IStaticCustomizationTarget
{
    public sealed class Serializer : CompositeSerializer<SecondaryValueAxisLabelCustomizationTarget>
    {
        /// <summary>
        /// The class is stateless, so nothing is registered and the constructor is skipped on load.
        /// </summary>
        protected override void Configure() => SkipConstructor = true;
    }

    /// <summary>
    /// Initializes new instance of the <see cref="SecondaryValueAxisLabelCustomizationTarget" class./>
    /// </summary>
    public SecondaryValueAxisLabelCustomizationTarget() { }

    /// <inheritdoc/>
    public bool Equals(IStaticCustomizationTarget? other)
    {
        // All instances are equal because the type carries no axis identity. Two such targets
        // therefore cannot be told apart.
        if (other == this) return true;
        if (other is null) return false;
        return other is SecondaryValueAxisLabelCustomizationTarget;
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        if (obj == this) return true;
        if (obj is null) return false;
        if (obj is not IStaticCustomizationTarget other) return false;
        return Equals(other);
    }

    /// <inheritdoc/>
    public override int GetHashCode() => -1212999560;

    /// <inheritdoc/>
    public ISyntaxNodeSelector GetSelector()
    {
        return new SecondaryValueAxisLabelSelector();
    }

    /// <inheritdoc/>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // This target is contained by the all-labels target, the all-value-axis-labels target and
        // itself.
        if (target is AllLabelsCustomizationTarget)
            return true;
        if (target is AllValueAxisLabelCustomizationTarget)
            return true;
        if (target is SecondaryValueAxisLabelCustomizationTarget)
            return true;
        return false;
    }
}
