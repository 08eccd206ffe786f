/*
 * Wraps a Guid that identifies a modifier; equality, hashing and text all come from the Guid
 * alone.
 */
using System.Diagnostics;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification;

/// <summary>
/// Key of a modifier; it stays the same across clones.
/// </summary>
[DebuggerDisplay("{DebuggerDisplay, nq}")]
public readonly struct ModifierKey : IEquatable<ModifierKey>
{
    /// <summary>
    /// IsEmpty is true only for keys equal to this one.
    /// </summary>
    public static ModifierKey Empty => new(Guid.Empty);

    /// <summary>
    /// Each call draws a fresh Guid through Guid.NewGuid.
    /// </summary>
    public static ModifierKey CreateUnique() => new(Guid.NewGuid());

    public ModifierKey(Guid id)
    {
        Id = id;
    }

    /// <summary>
    /// This text is shown in the debugger through the DebuggerDisplay attribute on the struct, and
    /// nq drops the quotes.
    /// </summary>
    string DebuggerDisplay => $"ModifierKey = {Id}";

    public Guid Id { get; }

    public bool IsEmpty => Id == Guid.Empty;

    public bool Equals(ModifierKey other) => Id.Equals(other.Id);

    public override bool Equals(object? obj) => obj is ModifierKey key && Equals(key);

    public override int GetHashCode() => Id.GetHashCode();

    public override string ToString() => Id.ToString();

    public static bool operator ==(ModifierKey x, ModifierKey y) => x.Equals(y);

    public static bool operator !=(ModifierKey x, ModifierKey y) => !x.Equals(y);

    public sealed class Serializer : CompositeSerializer<ModifierKey>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<Guid>(0, nameof(Id));
        }
    }
}
