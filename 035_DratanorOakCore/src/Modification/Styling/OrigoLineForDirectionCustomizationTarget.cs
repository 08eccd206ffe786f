namespace Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Targets the origo line separating positive and negetive coords in one or 
/// more axises.
/// </summary>
public sealed class OrigoLineForDirectionCustomizationTarget : IStaticCustomizationTarget
{
    public sealed class Serializer : CompositeSerializer<OrigoLineForDirectionCustomizationTarget>
    {
        protected override void Configure() 
        {
            SkipConstructor = true;
            // Member id 0 is part of the serialized form; renumbering it changes how stored
            // documents load.
            RegisterMember<ChartDirection>(0u, nameof(Direction));
        }
    }

    /// <summary>
    /// Initializes new instance of the <see cref="OrigoLineForDirectionCustomizationTarget"/> class.
    /// </summary>
    public OrigoLineForDirectionCustomizationTarget(ChartDirection direction) => Direction = direction;

    /// <summary>
    /// Gets the chart direction controlling for which chart axis
    /// origo the line is dislayed for.
    /// </summary>
    public ChartDirection Direction { get; }

    /// <inheritdoc/>
    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (other == this) return true;
        if (other is null) return false;
        if (other is not OrigoLineForDirectionCustomizationTarget line) return false;
        // Two targets for different directions are distinct, so each can carry its own styling.
        return line.Direction == Direction;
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
    public override int GetHashCode() => HashCode.Combine(Direction);

    /// <inheritdoc/>
    public ISyntaxNodeSelector GetSelector()
    {
        return new OrigoLineSelector(Direction);
    }

    /// <inheritdoc/>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // The undirected origo line target covers lines in every direction and so contains this
        // one.
        if (target is OrigoLineCustomizationTarget)
            return true;
        // A directed target contains another directed target only when both directions match.
        if (target is OrigoLineForDirectionCustomizationTarget line && line.Direction == Direction)
            return true;
        return false;
    }
}
