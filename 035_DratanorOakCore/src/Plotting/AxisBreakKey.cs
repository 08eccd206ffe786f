/*
 * Identifies an axis break by a Guid: keys are compared, hashed and printed only through that
 * Guid. Unique keys come from Guid.NewGuid, and the all-zero Guid marks an empty key. A nested
 * serializer stores the Guid as member 0.
 */
using System.Diagnostics;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting
{
    [DebuggerDisplay("{DebuggerDisplay, nq}")]
    public readonly struct AxisBreakKey(Guid id) : IEquatable<AxisBreakKey>
    {
        public static AxisBreakKey Empty => new AxisBreakKey(Guid.Empty);

        public static AxisBreakKey CreateUnique()
        {
            return new AxisBreakKey(Guid.NewGuid());
        }

        string DebuggerDisplay => $"AxisBreakKey = {Id}";

        public Guid Id { get; } = id;

        /// <summary>
        /// Also true for default(AxisBreakKey), because its Id field is left as Guid.Empty.
        /// </summary>
        public bool IsEmpty => Id == Guid.Empty;

        #region IEquatable<AxisBreakKey>

        public bool Equals(AxisBreakKey other)
        {
            return Id.Equals(other.Id);
        }

        #endregion

        #region object

        public override bool Equals(object? obj)
        {
            // Values of any other type, and null, compare unequal.
            return obj is AxisBreakKey key ? Equals(key) : false;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return Id.ToString();
        }

        #endregion

        public static bool operator ==(AxisBreakKey x, AxisBreakKey y)
        {
            return x.Equals(y);
        }

        public static bool operator !=(AxisBreakKey x, AxisBreakKey y)
        {
            return !(x == y);
        }

        public sealed class Serializer : CompositeSerializer<AxisBreakKey>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                // Id is the only registered member, so the Guid alone is written and read back.
                RegisterMember<Guid>(0, "Id");
            }
        }
    }
}
