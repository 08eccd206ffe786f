/*
 * Describes a reading strategy that reads outward in a set of directions held as bit flags.
 * AddDirection and RemoveDirection return new instances and leave this one unchanged.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Excel.Reading;

public sealed class GreedyReadingStrategy : IExcelReadingStrategy
{
    public GreedyReadingStrategy(GreedyReadingDirection greedyReadingDirection)
    {
        GreedyReadingDirection = greedyReadingDirection;
    }

    public GreedyReadingDirection GreedyReadingDirection { get; }

    public GreedyReadingStrategy AddDirection(GreedyReadingDirection direction)
    {
        // Bitwise OR sets the given bits: with one direction set, adding a second yields both, and
        // adding one already set gives an equal strategy.
        return new GreedyReadingStrategy(GreedyReadingDirection | direction);
    }

    public bool Equals(IExcelReadingStrategy? other)
    {
        if (ReferenceEquals(other, this))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        if (other is not GreedyReadingStrategy otherGreedyReadingStrategy)
        {
            return false;
        }

        return GreedyReadingDirection.Equals(otherGreedyReadingStrategy.GreedyReadingDirection);
    }

    public override bool Equals(object? obj)
    {
        return obj is IExcelReadingStrategy other && Equals(other);
    }

    public override int GetHashCode()
    {
        // Every instance has the same hash, which stays consistent with Equals.
        return -575231863;
    }

    public GreedyReadingStrategy RemoveDirection(GreedyReadingDirection direction)
    {
        // AND with the complement clears only the given bits; removing a direction that is not set
        // gives an equal strategy.
        return new GreedyReadingStrategy(GreedyReadingDirection & ~direction);
    }

    public class Serializer : CompositeSerializer<GreedyReadingStrategy>
    {
        protected override void Configure()
        {
            base.SkipConstructor = true;
            base.RegisterMember<GreedyReadingDirection>(0, "GreedyReadingDirection");
        }
    }
}
