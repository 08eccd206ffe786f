/*
 * Holds the start and end color pointers of a continuous fill as an immutable pair compared by
 * value. Each of the three Equals overloads ends in the typed overload, which compares both
 * pointers with their own Equals. GetHashCode combines the same two pointers, so equal instances
 * hash alike. The With methods return new instances with one end replaced, and the nested
 * serializer writes the start color first and then the end color.
 */
using Dratanor.Oak.Core.Theming;
using System;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public sealed class TwoColorContinuousFillColor : IContinuousFillColor, IEquatable<IContinuousFillColor>
{
    public TwoColorContinuousFillColor(IColorPointer startColor, IColorPointer endColor)
    {
        StartColor = startColor;
        EndColor = endColor;
    }


    public IColorPointer EndColor { get; }
    public IColorPointer StartColor { get; }


    public bool Equals(IContinuousFillColor? other)
    {
        if (ReferenceEquals(this, other)) return true;
        // Another IContinuousFillColor of a different type is never equal to this one, even if it
        // has the same colors.
        return other is TwoColorContinuousFillColor c && Equals(c);
    }
    public bool Equals(TwoColorContinuousFillColor? other)
    {
        if (other is null) return false;
        if (ReferenceEquals(this, other)) return true;

        return StartColor.Equals(other.StartColor) &&
               EndColor.Equals(other.EndColor);
    }
    public override bool Equals(object? other)
    {
        if (ReferenceEquals(this, other)) return true;
        return other is TwoColorContinuousFillColor c && Equals(c);
    }
    public override int GetHashCode() => HashCode.Combine(StartColor, EndColor);


    public TwoColorContinuousFillColor WithEndColor(IColorPointer value) => new TwoColorContinuousFillColor(StartColor, value);
    public TwoColorContinuousFillColor WithStartColor(IColorPointer value) => new TwoColorContinuousFillColor(value, EndColor);


    public sealed class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<TwoColorContinuousFillColor>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<IColorPointer>(0, nameof(StartColor));
            RegisterMember<IColorPointer>(1, nameof(EndColor));
        }
    }
}
