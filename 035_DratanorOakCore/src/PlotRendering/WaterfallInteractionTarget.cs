namespace Dratanor.Oak.Core.PlotRendering;

using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

/// <summary>
/// Interaction target for the slot between a case and the stack base, identified by the
/// <see cref="StructureDimensionKey"/> of the case.
/// </summary>
/// <param name="CategoryKey">The <see cref="StructureDimensionKey"/> of the case the slot sits above.</param>
public sealed record WaterfallAtStackBase(StructureDimensionKey CategoryKey) : IWaterfallInteractionTarget
{
    /// <inheritdoc />
    public override int GetHashCode() => HashCode.Combine(0, CategoryKey.GetHashCode());

    /// <inheritdoc />
    public bool Equals(WaterfallAtStackBase? other) => other is not null && other.CategoryKey == CategoryKey;

    /// <inheritdoc />
    public bool Equals(IWaterfallInteractionTarget? other) => other is WaterfallAtStackBase rhs && Equals(rhs);

    /// <inheritdoc />
    public bool IsSameAs(IWaterfallInteractionTarget? other) => other is WaterfallAtStackBase rhs && CategoryKey == rhs.CategoryKey;

    /// <inheritdoc />
    public int CompareTo(IWaterfallInteractionTarget? other) => other is null ? 1 : CategoryKey.CompareTo(other.CategoryKey);

    /// <summary>
    /// Serializer for <see cref="WaterfallAtStackBase"/>.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<WaterfallAtStackBase>
    {
        /// <summary>
        /// SkipConstructor means the object is created without calling its constructor, so members
        /// are only set through their registered slots.
        /// </summary>
        protected override void Configure()
        {
            SkipConstructor = true;
            // Slot 0 is part of the serialized form; renumbering it breaks reading data that has
            // already been written.
            RegisterMember<StructureDimensionKey>(0, nameof(CategoryKey));
        }
    }
}

/// <summary>
/// Interaction target for the slot identified by a full <see cref="WaterfallSegmentKey"/>.
/// </summary>
/// <param name="Key">The <see cref="WaterfallSegmentKey"/> identifying the slot.</param>
public sealed record WaterfallAtSegment(WaterfallSegmentKey Key) : IWaterfallInteractionTarget
{
    /// <summary>
    /// This exposes the category so that targets of different kinds can be ordered by category
    /// alone in CompareTo.
    /// </summary>
    public StructureDimensionKey CategoryKey => Key.CategoryKey;

    /// <inheritdoc />
    public override int GetHashCode() => HashCode.Combine(4, Key.GetHashCode());

    /// <inheritdoc />
    public bool Equals(WaterfallAtSegment? other) => other is not null && other.Key == Key;

    /// <inheritdoc />
    public bool Equals(IWaterfallInteractionTarget? other) => other is WaterfallAtSegment rhs && Equals(rhs);

    /// <inheritdoc />
    public bool IsSameAs(IWaterfallInteractionTarget? other) => Equals(other);

    /// <inheritdoc />
    public int CompareTo(IWaterfallInteractionTarget? other)
    {
        // A null target sorts before any instance.
        if (other is null)
        {
            return 1;
        }
        // Two segment targets compare by the whole key, which is finer ordering than the category
        // alone.
        if (other is WaterfallAtSegment rhsSeg)
        {
            var byCategory = Key.CategoryKey.CompareTo(rhsSeg.Key.CategoryKey);
            return byCategory != 0 ? byCategory : Key.SeriesKey.CompareTo(rhsSeg.Key.SeriesKey);
        }
        // Against another kind of target only the category is compared, so a segment and a
        // stack-base target in the same category compare as equal even though Equals is false.
        return Key.CategoryKey.CompareTo(other.CategoryKey);
    }

    /// <summary>
    /// Serializer for <see cref="WaterfallAtSegment"/>.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<WaterfallAtSegment>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Slot 0 holds the full WaterfallSegmentKey; changing the slot or the type breaks stored data.
            RegisterMember<WaterfallSegmentKey>(0, nameof(Key));
        }
    }
}
