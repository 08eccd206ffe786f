/*
 * Represents a value-line auxiliary mode that carries no state and points the line at the series
 * average through SeriesAverageDataPointer. Equality is by type alone, so any two instances, such
 * as a deserialized one and Instance, compare equal and share one hash.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public sealed class AverageValueLineAuxiliaryMode : IValueLineAuxiliaryMode
{
    public static readonly AverageValueLineAuxiliaryMode Instance = new AverageValueLineAuxiliaryMode();

    public bool Equals(IValueLineAuxiliaryMode other)
    {
        if (ReferenceEquals(other, this))
            return true;

        if (other is null)
            return false;

        return other is AverageValueLineAuxiliaryMode;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(obj, this))
            return true;

        if (obj is null)
            return false;

        if (obj is not IValueLineAuxiliaryMode other)
            return false;

        return Equals(other);
    }

    public IDataPointer GetDataPointer()
    {
        return SeriesAverageDataPointer.Instance;
    }

    public override int GetHashCode()
    {
        // A fixed hash matches the type-only equality: every instance is equal to every other, so
        // all must hash the same.
        return -648465199;
    }

    public class Serializer : CompositeSerializer<AverageValueLineAuxiliaryMode>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
