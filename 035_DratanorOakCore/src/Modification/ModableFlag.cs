/*
 * A flag is either the shared Automatic instance, whose key is null, or a Manual flag made by
 * Simple with a chosen key. Equality and hashing cover both the state and the key.
 */
using Dratanor.Library.Serializable.References;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification;

/// <summary>
/// The flag a flag node shows: one picked from the node's data (Automatic) or a chosen flag.
/// </summary>
public sealed class ModableFlag : IEquatable<ModableFlag>
{
    private ModableFlag(ModableFlagState state, Key flagKey)
    {
        State = state;
        FlagKey = flagKey;
    }

    /// <summary>
    /// This is one shared instance whose FlagKey is null despite the non-nullable type, so check
    /// State before reading the key.
    /// </summary>
    public static ModableFlag Automatic { get; } = new(ModableFlagState.Automatic, null!);

    public static ModableFlag Simple(Key flagKey) => new(ModableFlagState.Manual, flagKey);

    public Key FlagKey { get; }

    public ModableFlagState State { get; }

    /// <summary>
    /// The static object.Equals tolerates the null key, so Automatic compares equal to itself.
    /// </summary>
    public bool Equals(ModableFlag? other) => other is not null && State == other.State && Equals(FlagKey, other.FlagKey);

    public override bool Equals(object? obj) => obj is ModableFlag other && Equals(other);

    public override int GetHashCode() => HashCode.Combine(State, FlagKey);

    public sealed class Serializer : CompositeSerializer<ModableFlag>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ModableFlagState>(0, nameof(State));
            RegisterMember<Key>(1, nameof(FlagKey));
        }
    }
}
