/*
 * Converts between integer rotation steps and radar rotation angles. One step is half a spoke gap,
 * 180/n degrees for n categories, and steps wrap modulo 2n, so a full turn returns to step zero.
 */
namespace Dratanor.Oak.Core.Chart;

public static class RadarRotationSteps
{
    public const int MinCategoriesForSteps = 3;
    private const double c_gridEpsilon = 1e-9;

    /// <summary>
    /// Rotation angle in degrees after <paramref name="steps"/> have been applied,
    /// each step being half the angle between two spokes.
    /// </summary>
    public static double AngleDegrees(int steps, int categoryCount)
    {
        if (categoryCount < MinCategoriesForSteps)
        {
            return 0;
        }

        var normalized = NormalizeSteps(steps, categoryCount);
        return normalized * 180.0 / categoryCount;
    }

    public static int NormalizeSteps(int steps, int categoryCount)
    {
        if (categoryCount < MinCategoriesForSteps)
        {
            return steps;
        }

        var modulus = 2 * categoryCount;
        var result = steps % modulus;
        // C# % keeps the dividend's sign, so with n = 5, -1 % 10 is -1, which becomes 9 here and
        // gives 324 degrees in AngleDegrees.
        if (result < 0)
        {
            result += modulus;
        }

        return result;
    }

    public static int NearestStep(double candidateDegrees, int categoryCount)
    {
        if (categoryCount < MinCategoriesForSteps)
        {
            return 0;
        }

        if (double.IsNaN(candidateDegrees) || double.IsInfinity(candidateDegrees))
        {
            return 0;
        }

        var normalized = FloorMod(candidateDegrees, 360.0);
        // Rounds to the nearest step, with exact ties going to the lower step. For n = 4, 22.5
        // degrees gives ceil(0.5 - 0.5 - 1e-9) = 0. 350 degrees gives ceil(7.28) = 8, which
        // normalizes to 0.
        var raw = (int)Math.Ceiling((normalized * categoryCount) / 180.0 - 0.5 - c_gridEpsilon);
        return NormalizeSteps(raw, categoryCount);
    }

    private static double FloorMod(double value, double modulus) =>
        ((value % modulus) + modulus) % modulus;
}
