/*
 * Holds axis break settings as immutable values: a RatioAxisBreak ties a key to an axis ratio and
 * a size ratio, and an AxisBreakSetting carries an array of breaks. Changes produce new instances
 * through WithSizeRatio and WithAxisBreaks instead of mutating existing ones. Equality is
 * value-based, with reference identity checked first, and each type has a nested serializer that
 * registers its members by index.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting
{
    public sealed class RatioAxisBreak : IAxisBreak, IEquatable<RatioAxisBreak>, IDataEquatable<IAxisBreak>
    {
        public RatioAxisBreak(AxisBreakKey axisBreakKey, double axisRatio, double sizeRatio)
        {
            AxisBreakKey = axisBreakKey;
            AxisRatio = axisRatio;
            SizeRatio = sizeRatio;
        }

        #region IAxisBreak

        public AxisBreakKey AxisBreakKey { get; }

        public double AxisRatio { get; }

        public double SizeRatio { get; }

        #endregion

        #region IEquatable<RatioAxisBreak>

        public bool Equals(RatioAxisBreak? other)
        {
            // No == operator is declared here, so this is a reference check that skips the field
            // comparison.
            if (this == other)
                return true;

            if (other is not null)
            {
                if (AxisBreakKey.Equals(other.AxisBreakKey) && AxisRatio == other.AxisRatio && SizeRatio == other.SizeRatio)
                    return true;
            }

            return false;
        }

        #endregion

        #region object

        public override bool Equals(object? obj) => obj is RatioAxisBreak other && Equals(other);

        /// <summary>
        /// SizeRatio is left out, but equal breaks still get equal hashes because they also share
        /// key and AxisRatio.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(AxisBreakKey, AxisRatio);

        #endregion

        #region IDataEquatable<IAxisBreak>

        /// <summary>
        /// Because other is typed IAxisBreak, this binds to Equals(object), so any IAxisBreak that
        /// is not a RatioAxisBreak compares unequal.
        /// </summary>
        public bool IsDataEqual(IAxisBreak? other) => Equals(other);

        #endregion

        /// <summary>
        /// Keeps the key and AxisRatio, so a break (k, 0.5, 0.2) with sizeRatio 0.3 becomes (k,
        /// 0.5, 0.3), and the original is unchanged.
        /// </summary>
        internal RatioAxisBreak WithSizeRatio(double sizeRatio) => new RatioAxisBreak(AxisBreakKey, AxisRatio, sizeRatio);

        public sealed class Serializer : CompositeSerializer<RatioAxisBreak>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                RegisterMember<AxisBreakKey>(0, "AxisBreakKey");
                RegisterMember<double>(1, "AxisRatio");
                RegisterMember<double>(2, "SizeRatio");
            }
        }
    }

    public sealed class AxisBreakSetting : IDataEquatable<AxisBreakSetting>, IEquatable<AxisBreakSetting>
    {
        /// <summary>
        /// Each access builds a new setting with no breaks.
        /// </summary>
        public static AxisBreakSetting Default => new AxisBreakSetting(ImmutableArray<IAxisBreak>.Empty);

        public AxisBreakSetting(ImmutableArray<IAxisBreak> axisBreaks)
        {
            AxisBreaks = axisBreaks;
        }

        public ImmutableArray<IAxisBreak> AxisBreaks { get; }

        #region Equals

        public bool Equals(AxisBreakSetting? other)
        {
            if (this == other)
                return true;

            if (other is null)
                return false;

            // The element comparison is delegated to IsSequenceDataEqual.
            return AxisBreaks.IsSequenceDataEqual(other.AxisBreaks);
        }

        #endregion

        #region IDataEquatable

        public bool IsDataEqual(AxisBreakSetting? other) => Equals(other);

        #endregion

        public AxisBreakSetting WithAxisBreaks(ImmutableArray<IAxisBreak> axisBreaks)
        {
            // Returns a separate setting and leaves this one untouched.
            return new AxisBreakSetting(axisBreaks);
        }

        public sealed class Serializer : CompositeSerializer<AxisBreakSetting>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                RegisterMember<ImmutableArray<IAxisBreak>>(0, "AxisBreaks");
            }
        }
    }
}
