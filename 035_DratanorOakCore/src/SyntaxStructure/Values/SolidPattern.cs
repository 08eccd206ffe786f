/*
 * A pattern with no state. Every SolidPattern equals every other, and the constant hash keeps that
 * consistent. The serializer is configured with SkipConstructor.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed class SolidPattern : IPattern
{
    public sealed class Serializer : CompositeSerializer<SolidPattern>
    {
        protected override void Configure() => SkipConstructor = true;
    }


    public override bool Equals(object obj) =>
        obj is SolidPattern;


    public override int GetHashCode() =>
        20;


    public override string ToString() =>
        "Solid pattern";
}
