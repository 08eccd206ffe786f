/*
 * Wraps a Guid as an ordered key with record-struct value semantics. Ordering, equality, hashing
 * and string forms all come from the Guid. The nested serializer stores just the Id as member 0
 * and skips the constructor when reading.
 */
using System.Diagnostics;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// Identifies the component (a gantt process) of a gantt object.
/// </summary>
[DebuggerDisplay("{DebuggerDisplay, nq}")]
public readonly record struct GanttProcessKey(Guid Id) : IComparable<GanttProcessKey>
{
    private string DebuggerDisplay => $"GanttProcessKey = {Id}";

    public static GanttProcessKey Empty => new(Guid.Empty);

    public static GanttProcessKey Create(Guid guid)
    {
        return new GanttProcessKey(guid);
    }

    public static GanttProcessKey CreateUnique()
    {
        return new GanttProcessKey(Guid.NewGuid());
    }

    /// <summary>
    /// Guid.Parse throws on text that is not a valid Guid. Text from ToSerializedString parses back
    /// to an equal key.
    /// </summary>
    public static GanttProcessKey FromSerializedString(string value)
    {
        return new GanttProcessKey(Guid.Parse(value));
    }

    public bool IsEmpty => Id == Guid.Empty;

    /// <summary>
    /// Ordering follows Guid.CompareTo, so keys made by CreateUnique sort in no particular order
    /// relative to when they were created.
    /// </summary>
    public int CompareTo(GanttProcessKey other)
    {
        return Id.CompareTo(other.Id);
    }

    /// <summary>
    /// Equality means a zero comparison, which for Guids matches Guid equality. The record's ==
    /// uses this Equals, so it agrees with the ordering operators.
    /// </summary>
    public bool Equals(GanttProcessKey other)
    {
        return CompareTo(other) == 0;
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

    public static bool operator <=(GanttProcessKey x, GanttProcessKey y)
    {
        return x.CompareTo(y) <= 0;
    }

    public static bool operator <(GanttProcessKey x, GanttProcessKey y)
    {
        return x.CompareTo(y) < 0;
    }

    public static bool operator >=(GanttProcessKey x, GanttProcessKey y)
    {
        return x.CompareTo(y) >= 0;
    }

    public static bool operator >(GanttProcessKey x, GanttProcessKey y)
    {
        return x.CompareTo(y) > 0;
    }

    public sealed class Serializer : CompositeSerializer<GanttProcessKey>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<Guid>(0, nameof(GanttProcessKey.Id));
        }
    }
}
