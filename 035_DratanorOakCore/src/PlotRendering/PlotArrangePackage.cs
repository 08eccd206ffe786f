/*
 * Bundles a plot with the matrix info provider that is used when arranging it.
 */
using Dratanor.Oak.Core.Elements;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class PlotArrangePackage
{
    public PlotArrangePackage(IPlot plot, IMatrixInfoProvider info)
    {
        Plot = plot;
        Info = info;
    }

    public IMatrixInfoProvider Info { get; }

    public IPlot Plot { get; }
}
