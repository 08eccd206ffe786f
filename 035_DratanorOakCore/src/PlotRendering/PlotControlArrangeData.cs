/*
 * Wraps the arrange packages for a plot control's vectors.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record PlotControlArrangeData(ImmutableArray<PlotVectorArrangePackage> VectorPackages) : IPlotControlArrangeData
{
    /// <summary>
    /// Taken from the last package, so an empty array throws here.
    /// </summary>
    public IPlotArrangeMap ArrangeMap => VectorPackages[^1].ArrangeMap;
}
