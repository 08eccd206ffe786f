/*
 * Wraps a Guid as a strongly typed milestone key with ordering, equality, hashing and a composite
 * serializer. CompareTo, Equals, GetHashCode and ToString all defer to the Guid, so keys sort
 * exactly as Guid.CompareTo sorts their ids. The four relational operators are built on CompareTo.
 * CreateUnique draws a fresh id from Guid.NewGuid. Empty wraps Guid.Empty, which is the only id
 * for which IsEmpty is true.
 */
namespace Dratanor.Oak.Core.Gantt;

using System.Diagnostics;
using Dratanor.Serialization.Composites;

[DebuggerDisplay("{DebuggerDisplay, nq}")]
public readonly record struct GanttMilestoneKey(Guid Id) : IComparable<GanttMilestoneKey>, IEquatable<GanttMilestoneKey>
{
    public static GanttMilestoneKey Empty => new(Guid.Empty);

    public static GanttMilestoneKey CreateUnique()
    {
        return new GanttMilestoneKey(Guid.NewGuid());
    }

    public sealed class Serializer : CompositeSerializer<GanttMilestoneKey>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember(0, x => x.Id);
        }
    }

    /// <summary>
    /// The nq specifier on the DebuggerDisplay attribute makes the debugger show this string
    /// without quotes.
    /// </summary>
    private string DebuggerDisplay => $"GanttMilestoneKey = {Id}";

    public bool IsEmpty => Id == Guid.Empty;

    public int CompareTo(GanttMilestoneKey other)
    {
        return Id.CompareTo(other.Id);
    }

    /// <summary>
    /// CompareTo returns zero exactly when the two Guids are equal, so this agrees with
    /// GetHashCode, which uses the Guid's hash.
    /// </summary>
    public bool Equals(GanttMilestoneKey other)
    {
        return CompareTo(other) == 0;
    }

    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }

    public override string ToString()
    {
        return Id.ToString();
    }

    public static bool operator <(GanttMilestoneKey x, GanttMilestoneKey y)
    {
        return x.CompareTo(y) < 0;
    }

    public static bool operator >(GanttMilestoneKey x, GanttMilestoneKey y)
    {
        return x.CompareTo(y) > 0;
    }

    public static bool operator <=(GanttMilestoneKey x, GanttMilestoneKey y)
    {
        return x.CompareTo(y) <= 0;
    }

    public static bool operator >=(GanttMilestoneKey x, GanttMilestoneKey y)
    {
        return x.CompareTo(y) >= 0;
    }
}
