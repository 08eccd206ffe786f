/*
 * Color scheme that spreads values over six accent slots, starting at ThemeBaseIndex.Accent1. A
 * fraction or a series index picks one slot. The scheme looks up that slot's base variation in the
 * source and returns it as a PageColorPointer. Equality ignores the source, so any two
 * PageColorScheme instances are equal, and IsDataEqual is true for any other PageColorScheme.
 * Count is always six, the number of slots.
 */
using System.Diagnostics;

namespace Dratanor.Oak.Core.Theming
{
    /// <summary>
    /// 
    /// Maps a fraction (0-1) to base color:
    /// 	Fraction 0.0-1.0 is divided equally for 6 accent indices. 
    /// 	Fraction	0.000	0.166	0.333	0.500	0.667	0.833	1.000
    /// 	Index		4		5		6		7		8		9		9
    /// 
    /// </summary>
    /// <remarks>
    /// Note that this class is <c>sealed</c>, but cannot be <c>readonly</c> struct. Due to serialization etc it must be 
    /// possible to make new fields in later versions of Oak.
    /// </remarks>

    [DebuggerDisplay("{DebuggerDisplay, nq}")]
    public sealed class PageColorScheme : IColorScheme
    {
        private const int c_accentCount = 6;
        private readonly IThemeColorCollection _source;

        public PageColorScheme(IThemeColorCollection source)
        {
            _source = source ?? throw new ArgumentNullException(nameof(source));
        }

        private string DebuggerDisplay
        {
            get
            {
                return "PageColorScheme";
            }
        }

        public int Count
        {
            get
            {
                return c_accentCount;
            }
        }

        private static ThemeBaseIndex ConvertToBaseIndex(double fraction)
        {
            // Clamping means a negative fraction gives the first accent slot and anything above 1
            // gives the last.
            fraction = Math.Max(0.0, fraction);
            fraction = Math.Min(1.0, fraction);

            int index = (int)Math.Floor(c_accentCount * fraction);

            // Only fraction 1.0 reaches 6 * 1.0 = 6, one past the last slot, so it is pulled back
            // to 5; for example, 0.5 gives floor(3.0) = 3, which is Accent1 + 3.
            if (index == c_accentCount)
            {
                --index;
            }

            return (ThemeBaseIndex)((index % c_accentCount) + (int)ThemeBaseIndex.Accent1);
        }

        private static ThemeBaseIndex ConvertToBaseIndex(int index)
        {
            // Series indexes wrap around the six slots; for example, index 7 gives 7 % 6 = 1,
            // which is Accent1 + 1.
            return (ThemeBaseIndex)((index % c_accentCount) + (int)ThemeBaseIndex.Accent1);
        }

        public bool Equals(PageColorScheme other)
        {
            if (other is null)
            {
                return false;
            }

            // Any non-null PageColorScheme counts as equal, because the source is never compared.
            return true;
        }

        public override bool Equals(object other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(other, this))
            {
                return true;
            }

            return other is PageColorScheme colorScheme && Equals(colorScheme);
        }

        public IColorPointer GetColor(double fraction)
        {
            var baseIndex = ConvertToBaseIndex(fraction);
            var baseColor = _source[baseIndex, ThemeVariationIndex.BaseColor];
            // The pointer is built from the indices of the entry the source returns, not from the
            // requested slot.
            return new PageColorPointer(baseColor.BaseIndex, baseColor.VariationIndex);
        }

        public IColorPointer GetColor(int index, int seriesCount)
        {
            ThemeBaseIndex baseIndex = ConvertToBaseIndex(index);
            var baseColor = _source[baseIndex, ThemeVariationIndex.BaseColor];
            return new PageColorPointer(baseColor.BaseIndex, baseColor.VariationIndex);
        }

        public override int GetHashCode()
        {
            return 1; // Any constant will do
        }

        public bool IsDataEqual(IColorScheme other)
        {
            return other is PageColorScheme colorScheme && IsDataEqual(colorScheme);
        }

        /// <summary>
        /// Data equality is the same as Equals, so it is true for every non-null PageColorScheme.
        /// </summary>
        public bool IsDataEqual(PageColorScheme other)
        {
            return Equals(other);
        }
    }
}
