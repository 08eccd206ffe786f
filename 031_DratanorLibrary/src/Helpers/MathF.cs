/*
 * Linear interpolation, for example Lerp(2, 6, 0.25) gives 2*0.75 + 6*0.25 = 3; an f outside 0..1
 * extrapolates.
 */
namespace Dratanor.Library.Helpers;

public static class MathF
{
    public static float Lerp(float a, float b, float f)
    {
        return (a * (1.0f - f)) + (b * f);
    }
}
