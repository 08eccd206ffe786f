using System.Diagnostics;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Gantt;

/// <summary>
/// A key that is used to identify a specific gantt swimlane content data instance.
/// </summary>
[DebuggerDisplay("{DebuggerDisplay, nq}")]
public readonly record struct GanttSwimlaneKey(Guid Id) : IComparable<GanttSwimlaneKey>,
    IEquatable<GanttSwimlaneKey>
{
    public int CompareTo(GanttSwimlaneKey other)
    {
        return Id.CompareTo(other.Id);
    }

    /// <summary>
    /// Equality goes through CompareTo, so it always matches ordering; only the Guid is compared.
    /// </summary>
    public bool Equals(GanttSwimlaneKey other)
    {
        // Use type-safe comparison to avoid ambient delegated equality comparison.
        return CompareTo(other) == 0;
    }

    /// <summary>
    /// The hash uses only Id, matching Equals.
    /// </summary>
    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }

    public override string ToString()
    {
        return $"{Id}";
    }

    public static bool operator <(GanttSwimlaneKey x, GanttSwimlaneKey y)
    {
        return x.CompareTo(y) < 0;
    }

    public static bool operator >(GanttSwimlaneKey x, GanttSwimlaneKey y)
    {
        return x.CompareTo(y) > 0;
    }

    public sealed class Serializer : CompositeSerializer<GanttSwimlaneKey>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<Guid>(0, nameof(Id));
        }
    }

    /// <summary>
    /// Returns an empty <see cref="GanttSwimlaneKey" />.
    /// </summary>
    public static GanttSwimlaneKey Empty => new(Guid.Empty);

    /// <summary>
    /// Uses a random Guid, so the result is effectively never Empty or equal to another lane's key.
    /// </summary>
    public static GanttSwimlaneKey CreateUnique()
    {
        return new GanttSwimlaneKey(Guid.NewGuid());
    }

    private string DebuggerDisplay => $"GanttSwimlaneKey = {Id}";

    /// <summary>
    /// True only for the all-zero Guid that Empty produces.
    /// </summary>
    public bool IsEmpty => Id == Guid.Empty;
}
