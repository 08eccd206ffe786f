/*
 * Stateless pattern whose instances all compare equal, with a nested serializer configured for the
 * type.
 */
namespace Dratanor.Oak.Core.Modification.Contexts;

public sealed class SolidPattern : IPattern
{
    public override bool Equals(object obj)
    {
        return obj is SolidPattern;
    }

    /// <summary>
    /// A constant hash stays consistent with Equals, since every instance is equal to every other.
    /// </summary>
    public override int GetHashCode()
    {
        return 20;
    }

    public override string ToString()
    {
        return "Solid pattern";
    }

    public sealed class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<SolidPattern>
    {
        protected override void Configure()
        {
            base.SkipConstructor = true;
        }
    }
}
