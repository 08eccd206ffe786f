using System;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting
{
    /// <summary>
    /// Represents rotation data on a pie or a donut chart.
    /// </summary>
    public sealed class PieRotationData : IEquatable<PieRotationData>
    {
        /// <summary>
        /// The default instance.
        /// </summary>
        public static PieRotationData Default { get; } = new(0, PieRotationPosition.Start, PieRotationAnchor.N);

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="seriesIndex">The index of the originating series.</param>
        /// <param name="position">The position of the first bar.</param>
        /// <param name="anchor">How to anchor the first bar position.</param>
        public PieRotationData(int seriesIndex, PieRotationPosition position, PieRotationAnchor anchor)
        {
            SeriesIndex = seriesIndex;
            Position = position;
            Anchor = anchor;
        }

        /// <summary>
        /// How to anchor the first bar position.
        /// </summary>
        public PieRotationAnchor Anchor { get; }

        /// <summary>
        /// The position of the first bar.
        /// </summary>
        public PieRotationPosition Position { get; }

        /// <summary>
        /// The index of the originating series.
        /// </summary>
        public int SeriesIndex { get; }

        /// <summary>
        /// Equal only when anchor, position and series index all match; GetHashCode uses the same
        /// three members, so equal instances hash alike.
        /// </summary>
        public bool Equals(PieRotationData? other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other is null)
                return false;

            return Anchor == other.Anchor && Position == other.Position && SeriesIndex == other.SeriesIndex;
        }

        /// <summary>
        /// Null and objects of any other type are unequal.
        /// </summary>
        public override bool Equals(object? obj)
            => obj switch
            {
                PieRotationData rot => Equals(rot),
                _ => false
            };

        public override int GetHashCode()
        {
            // Seed-and-multiply hash over the members Equals compares. Products wrap on overflow
            // in the default unchecked context, so no exception is raised.
            var hashCode = -1008223110;
            hashCode = hashCode * -1521134295 + Anchor.GetHashCode();
            hashCode = hashCode * -1521134295 + Position.GetHashCode();
            hashCode = hashCode * -1521134295 + SeriesIndex.GetHashCode();
            return hashCode;
        }

        public sealed class Serializer : CompositeSerializer<PieRotationData>
        {
            protected override void Configure()
            {
                // Reading skips the constructor, which does no checks anyway. Ids 0 to 2 map the
                // three members and must stay stable for saved data.
                this.SkipConstructor = true;
                this.RegisterMember<int>(0, nameof(SeriesIndex));
                this.RegisterMember<PieRotationPosition>(1, nameof(Position));
                this.RegisterMember<PieRotationAnchor>(2, nameof(Anchor));
            }
        }
    }
}
