using System.Collections.Immutable;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.NumberFormatting;

/// <summary>
/// The value, written through its mask of digit placeholders.
/// </summary>
public sealed record NumberFormatValueSegment(ImmutableArray<IValueMaskPlaceholder> ValueMask) : INumberFormatSegment
{
    public bool Equals(NumberFormatValueSegment? other) => other is not null && ValueMask.SequenceEqual(other.ValueMask);

    public override int GetHashCode() => ValueMask.Length;

    public sealed class Serializer : CompositeSerializer<NumberFormatValueSegment>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ImmutableArray<IValueMaskPlaceholder>>(0, nameof(ValueMask));
        }
    }
}

/// <summary>
/// The value in the general format: as many decimals as it has, up to the digits shown.
/// </summary>
public sealed record NumberFormatGeneralSegment : INumberFormatSegment
{
    public sealed class Serializer : CompositeSerializer<NumberFormatGeneralSegment>
    {
        protected override void Configure() => SkipConstructor = true;
    }
}

/// <summary>
/// A text written as it is, or as spaces of its width when it is not visible (to line up values).
/// </summary>
public sealed record NumberFormatTextSegment(string Text, bool IsVisible = true) : INumberFormatSegment
{
    public sealed class Serializer : CompositeSerializer<NumberFormatTextSegment>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<string>(0, nameof(Text));
            RegisterMember<bool>(1, nameof(IsVisible));
        }
    }
}

/// <summary>
/// The percent sign.
/// </summary>
public sealed record NumberFormatPercentSegment : INumberFormatSegment
{
    public sealed class Serializer : CompositeSerializer<NumberFormatPercentSegment>
    {
        protected override void Configure() => SkipConstructor = true;
    }
}

/// <summary>
/// The currency symbol of the format's localization.
/// </summary>
public sealed record NumberFormatCurrencySegment : INumberFormatSegment
{
    public sealed class Serializer : CompositeSerializer<NumberFormatCurrencySegment>
    {
        protected override void Configure() => SkipConstructor = true;
    }
}

/// <summary>
/// A character that Excel repeats to fill the cell; written once.
/// </summary>
public sealed record NumberFormatRepeaterSegment(char Character) : INumberFormatSegment
{
    public sealed class Serializer : CompositeSerializer<NumberFormatRepeaterSegment>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<char>(0, nameof(Character));
        }
    }
}
