using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Gantt;

/// <summary>
/// Content data for a Gantt swimlane document. A swimlane represents a functional area or
/// responsibility with a list of activities belonging to that area.
/// </summary>
public sealed record GanttSwimlane(GanttSwimlaneKey Key, ImmutableList<GanttActivity> Activities)
{
    /// <summary>
    /// Stored fields are matched by index, so indices 0 and 1 must keep their meaning for existing
    /// data to keep reading.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<GanttSwimlane>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<GanttSwimlaneKey>(0, nameof(Key));

            RegisterMember<ImmutableList<GanttActivity>>(1, nameof(Activities));
        }
    }

    /// <summary>
    /// Creates a new swimlane with the given key and no activities.
    /// </summary>
    public static GanttSwimlane Create(GanttSwimlaneKey key)
    {
        return new GanttSwimlane(key, ImmutableList.Create<GanttActivity>());
    }

    /// <summary>
    /// Creates a new swimlane with the given key and collection of activities.
    /// </summary>
    public static GanttSwimlane Create(GanttSwimlaneKey key, params ImmutableList<GanttActivity> activities)
    {
        return new GanttSwimlane(key, activities);
    }

    /// <summary>
    /// Overrides record equality so that two lanes with equal activities in the same order compare
    /// equal even when they are different list instances.
    /// </summary>
    public bool Equals(GanttSwimlane? other)
    {
        if (other == null) return false;

        return other.Key.Equals(Key) &&
               other.Activities.SequenceEqual(Activities);
    }

    /// <summary>
    /// Hashes each activity in order, keeping the hash consistent with the sequence comparison in
    /// Equals.
    /// </summary>
    public override int GetHashCode()
    {
        var hash = new HashCode();
        hash.Add(Key);
        hash.AddRange(Activities);
        return hash.ToHashCode();
    }
}
