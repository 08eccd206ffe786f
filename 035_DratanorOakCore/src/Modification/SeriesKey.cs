/*
 * Wraps a Guid as a typed series identifier whose ordering, equality and hashing all come from
 * that Guid, with a serializer that stores only the Guid under key 0.
 */
using Dratanor.Serialization.Composites;
using System;

namespace Dratanor.Oak.Core.Modification
{
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay, nq}")]
    public readonly record struct SeriesKey(Guid Id) : IComparable<SeriesKey>, IEquatable<SeriesKey>
    {
        public static SeriesKey Empty { get; } = new SeriesKey(Guid.Empty);

        /// <summary>
        /// Each call draws a new Guid, so keys can be created anywhere without coordination.
        /// </summary>
        public static SeriesKey CreateUnique()
        {
            return new SeriesKey(Guid.NewGuid());
        }

        private string DebuggerDisplay => $"Data key = {Id}";

        public int CompareTo(SeriesKey other)
        {
            return Id.CompareTo(other.Id);
        }

        /// <summary>
        /// Equality goes through CompareTo and gives the same answer as comparing the Ids;
        /// GetHashCode also uses the Id, so the two agree.
        /// </summary>
        public bool Equals(SeriesKey other)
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

        /// <summary>
        /// Ordering follows Guid.CompareTo, so it is consistent but says nothing about when a key
        /// was created.
        /// </summary>
        public static bool operator <(SeriesKey x, SeriesKey y)
        {
            return x.CompareTo(y) < 0;
        }

        public static bool operator >(SeriesKey x, SeriesKey y)
        {
            return x.CompareTo(y) > 0;
        }
        public sealed class Serializer : CompositeSerializer<SeriesKey>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                RegisterMember<Guid>(0u, nameof(Id));
            }
        }
    }
}
