/*
 * Extension methods for doubles: tolerant comparisons, clamping with bounds in either order, a
 * finiteness check, a bit-level NaN test and a modulo that takes the divisor's sign. The ordering
 * helpers combine a strict comparison with either IsCloseTo, which scales DBL_EPSILON by
 * magnitude, or IsWithinUnitsFrom, which uses a fixed absolute threshold.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace Dratanor.Library.Extensions;

public static class DoubleExtensions
{
    /// <summary>
    /// Both fields sit at offset zero, so the double's 64 IEEE 754 bits can be read as a ulong
    /// without numeric conversion.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    private struct NanUnion
    {
        [FieldOffset(0)]
        internal double   DoubleValue;
        [FieldOffset(0)]
        internal ulong UintValue;
    }
    internal const double DBL_EPSILON = 2.220446049250313E-16;  // smallest such that 1.0+DBL_EPSILON != 1.0

    /// <summary>
    /// The value brought within the two bounds, which may come in either order: 5 clamped to (10, 0) gives 5, 12 gives
    /// 10.
    /// </summary>
    public static double Clamp(this double value, double bound1, double bound2)
        => Math.Clamp(value, Math.Min(bound1, bound2), Math.Max(bound1, bound2));

    /// <summary>
    /// Counts as greater only when the gap exceeds the IsCloseTo tolerance, so rounding noise does
    /// not make one value greater.
    /// </summary>
    public static bool GreaterThan(this double value1, double value2)   => value1 > value2 && !IsCloseTo(value1, value2);
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsCloseTo(this double dbl, double value)         => dbl.IsCloseTo(value, DBL_EPSILON);

    public static bool IsCloseTo(this double dbl, double value, double epsilon)
    {
        // Catches equal infinities, whose difference would be NaN.
        if(dbl == value) return true;
        // Tolerance scales with magnitude and has a floor of 10 × epsilon: for 1 and 1 + 1e-15,
        // eps ≈ 12 × 2.22e-16 ≈ 2.7e-15, so they count as close. A NaN operand fails both
        // comparisons.
        var   eps       = (Math.Abs(dbl) + Math.Abs(value) + 10.0) * epsilon;
        var   delta     =  dbl - value;

        return -eps < delta && eps > delta;
    }

    public static bool IsFinite(this double value) => !double.IsNaN(value) && !double.IsInfinity(value);


    public static bool IsGreaterThanOrCloseTo(this double value1, double value2) => value1 > value2 || IsCloseTo(value1, value2);
    public static bool IsGreaterThanOrWithinUnitsFrom(this double value1, double value2, double unitsTreshold) => value1 > value2 || IsWithinUnitsFrom(value1, value2, unitsTreshold);

    public static bool IsLessThanOrCloseTo(this double value1, double value2) => value1 < value2 || IsCloseTo(value1, value2);
    public static bool IsLessThanOrWithinUnitsFrom(this double value1, double value2, double unitsTreshold) => value1 < value2 || IsWithinUnitsFrom(value1, value2, unitsTreshold);

    public static bool IsNaN(this double value)
    {
        var u = new NanUnion { DoubleValue = value };
        // Keeps the sign and exponent bits. An all-ones exponent with a nonzero fraction is NaN,
        // while a zero fraction there would be an infinity.
        ulong uintExp = u.UintValue & 0xfff_0000000000000;
        
        return (uintExp == 0x7ff0000000000000UL || uintExp == 0xfff0000000000000UL) && (u.UintValue & 0x000_fffffffffffff) != 0;
    }

    public static bool IsWithinUnitsFrom(this double value1, double value2, double unitsTreshold)
    {

        if ( value1 == value2) return true;

        var absUnits = Math.Abs(value1 - value2);

        // Absolute, unscaled test: 1.0 and 1.4 pass with a threshold of 0.5.
        return absUnits < unitsTreshold;
    }

    public static bool LessThan(this double value1, double value2)      => value1 < value2 && !IsCloseTo(value1, value2);
    public static double Modulo(this double a, double n)
    {
        if (n == 0)
            throw new ArgumentOutOfRangeException(nameof(n), "(a mod 0) is undefined.");

        //http: //en.wikipedia.org/wiki/Modulo_operation
        var r = a % n;

        // % keeps the dividend's sign, and adding n gives the divisor's sign instead: -7 mod 3
        // yields r = -1, which becomes 2.
        if ((n > 0 && r < 0) || (n < 0 && r > 0))
            r += n;
       return r;
    }
}
