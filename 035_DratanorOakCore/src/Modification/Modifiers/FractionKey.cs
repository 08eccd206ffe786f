using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers;

/// <summary>
/// A step of a Harvey ball, such as 3 of 4: equal when both numbers are.
/// </summary>
public readonly record struct FractionKey(uint Nominator, uint Denominator)
{
    public sealed class Serializer : CompositeSerializer<FractionKey>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<uint>(0, nameof(Nominator));
            RegisterMember<uint>(1, nameof(Denominator));
        }
    }
}
