using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Defines extension methods for <see cref="PlotVectorVertical" />-instances.
/// </summary>
public static class PlotVectorVerticalExtensions
{
    /// <summary>
    /// Gets all <see cref="AxisBreakVisual" />-instances from the vector including the value axes.
    /// </summary>
    /// <param name="vector">The vector from where the visuals belongs to.</param>
    /// <returns>Returns an immutable array of visuals or empty array.</returns>
    public static ImmutableArray<AxisBreakVisual> GetAxisBreakVisuals(this PlotVectorVertical vector)
    {
        // A missing far axis contributes an empty array, so far breaks come first followed by near
        // breaks.
        var far = vector.FarValueAxis?.AxisBreaks ?? [];
        var near = vector.NearValueAxis?.AxisBreaks ?? [];

        return far.AddRange(near);
    }
}
