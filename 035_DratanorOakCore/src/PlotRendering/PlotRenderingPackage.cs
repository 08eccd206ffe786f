/*
 * Bundles a plot with its table bounds and matrix info provider for rendering, and all three
 * values are set once in the constructor.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class PlotRenderingPackage
{
    public PlotRenderingPackage(IPlot plot, Rectangle tableBounds, IMatrixInfoProvider info)
    {
        Plot = plot;
        Info = info;
        TableBounds = tableBounds;
    }

    public IMatrixInfoProvider Info { get; }

    public IPlot Plot { get; }

    public Rectangle TableBounds { get; }
}
