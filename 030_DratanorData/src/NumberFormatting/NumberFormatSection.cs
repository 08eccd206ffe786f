using System.Collections.Immutable;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.NumberFormatting;

/// <summary>
/// One section of a composite number format (for positive, negative or zero values): its
/// segments, the power of ten the value is shown at (2 for percent) and whether digits are grouped.
/// </summary>
public sealed class NumberFormatSection : IEquatable<NumberFormatSection>
{
    public NumberFormatSection(ImmutableArray<INumberFormatSegment> segments, int decimals, bool useThousandSeperator = false)
    {
        Segments = segments.IsDefault ? ImmutableArray<INumberFormatSegment>.Empty : segments;
        Scale = decimals;
        UseThousandSeperator = useThousandSeperator;
    }

    public ImmutableArray<INumberFormatSegment> Segments { get; }

    public int Scale { get; }

    public bool UseThousandSeperator { get; }

    /// <summary>
    /// The digit placeholders after the decimal point of the value mask: "0.00" gives 2.
    /// </summary>
    public int GetDecimals() =>
        Segments.OfType<NumberFormatValueSegment>()
            .Select(s => s.ValueMask.SkipWhile(p => p is not DecimalPointPlaceholder).Count(p => p is NumberPlaceholder))
            .FirstOrDefault();

    public bool IsGeneral() => Segments.Any(s => s is NumberFormatGeneralSegment);

    public NumberFormatSection InsertSegment(int index, INumberFormatSegment segment) =>
        WithSegments(Segments.Insert(index, segment));

    public NumberFormatSection WithSegments(ImmutableArray<INumberFormatSegment> segments) =>
        new(segments, Scale, UseThousandSeperator);

    public NumberFormatSection WithUseThousandSeperator(bool useThousandSeperator) =>
        new(Segments, Scale, useThousandSeperator);

    public bool Equals(NumberFormatSection? other) =>
        other is not null
        && Scale == other.Scale
        && UseThousandSeperator == other.UseThousandSeperator
        && Segments.SequenceEqual(other.Segments);

    public override bool Equals(object? obj) => Equals(obj as NumberFormatSection);

    public override int GetHashCode() => HashCode.Combine(Segments.Length, Scale, UseThousandSeperator);

    public sealed class Serializer : CompositeSerializer<NumberFormatSection>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ImmutableArray<INumberFormatSegment>>(0, nameof(Segments));
            RegisterMember<int>(1, nameof(Scale));
            RegisterMember<bool>(2, nameof(UseThousandSeperator));
        }
    }
}
