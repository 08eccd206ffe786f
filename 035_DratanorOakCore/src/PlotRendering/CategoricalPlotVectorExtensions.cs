/*
 * Collects a categorical plot vector's value axes into an immutable list, far axis before near,
 * and leaves out either axis that is null.
 */
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering;

public static class CategoricalPlotVectorExtensions
{
    public static IEnumerable<IValueAxisVisual> GetVisuals(this ICategoricalPlotVector vector)
    {
        var visuals = ImmutableList<IValueAxisVisual>.Empty;

        // With neither axis set, the result is an empty list rather than null.
        if (vector.FarValueAxis is not null)
            visuals = visuals.Add(vector.FarValueAxis);
        if (vector.NearValueAxis is not null)
            visuals = visuals.Add(vector.NearValueAxis);

        return visuals;
    }
}
