namespace Dratanor.Library.Extensions;

public static class FloatExtensions
{
    internal const float FLT_EPSILON = 1.192092896e-07F; // smallest such that 1.0f+FLT_EPSILON != 1.0f

    public static bool IsCloseTo(this float value, float other) => value.IsCloseTo(other, FLT_EPSILON);

    /// <summary>
    /// The same rule as the double IsCloseTo: the tolerance grows with both magnitudes plus 10.
    /// </summary>
    public static bool IsCloseTo(this float value, float other, float epsilon)
    {
        if (value == other) return true;
        var eps = (Math.Abs(value) + Math.Abs(other) + 10.0f) * epsilon;
        var delta = value - other;
        return -eps < delta && eps > delta;
    }
}
