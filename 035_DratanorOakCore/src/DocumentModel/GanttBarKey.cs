/*
 * Wraps a Guid as a gantt bar key. Equality, hash code and string forms all come from that Guid.
 * The nested serializer stores just the Id as member 0 and skips the constructor when reading.
 */
using System.Diagnostics;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel;

[DebuggerDisplay("{DebuggerDisplay, nq}")]
public struct GanttBarKey : IEquatable<GanttBarKey>
{
    private string DebuggerDisplay => $"GanttBarKey = {Id}";

    /// <summary>
    /// Empty and default(GanttBarKey) both hold Guid.Empty, so IsEmpty is true for both.
    /// </summary>
    public static GanttBarKey Empty => new(Guid.Empty);

    public static GanttBarKey Create(Guid guid)
    {
        return new GanttBarKey(guid);
    }

    public static GanttBarKey CreateUnique()
    {
        // Guid.NewGuid produces a fresh value, so keys from CreateUnique are distinct from Empty
        // and from each other in practice.
        return new GanttBarKey(Guid.NewGuid());
    }

    public GanttBarKey(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; }

    public bool IsEmpty => Id == Guid.Empty;

    public bool Equals(GanttBarKey other)
    {
        return Id.Equals(other.Id);
    }

    public override bool Equals(object? obj)
    {
        if (obj is GanttBarKey other)
        {
            return Equals(other);
        }

        return false;
    }

    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }

    public string ToSerializedString()
    {
        return Id.ToString();
    }

    public override string ToString()
    {
        return Id.ToString();
    }

    public static bool operator ==(GanttBarKey x, GanttBarKey y)
    {
        return x.Equals(y);
    }

    public static bool operator !=(GanttBarKey x, GanttBarKey y)
    {
        // Inequality is defined through ==, so the two operators cannot disagree.
        return !(x == y);
    }

    public sealed class Serializer : CompositeSerializer<GanttBarKey>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<Guid>(0, nameof(GanttBarKey.Id));
        }
    }
}
