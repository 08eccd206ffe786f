/*
 * Two immutable bundles that hand a plot, the table bounds and a matrix info provider to rendering
 * code. The plot and the info provider must be non-null. The bounds are a value, and arrange data
 * is stored as given.
 */
namespace Dratanor.Oak.Core.PlotRendering
{
    using Dratanor.Oak.Core.Elements;

    using System;

    public sealed class PlotRenderingPackage<TVector>
        where TVector : IPlotVector
    {
        public PlotRenderingPackage(IPlot plot, Dratanor.Library.Geometry.Rectangle tableBounds, IMatrixInfoProvider info)
        {
            Plot = plot ?? throw new ArgumentNullException(nameof(plot));
            Info = info ?? throw new ArgumentNullException(nameof(info));
            TableBounds = tableBounds;
        }

        public IMatrixInfoProvider Info
        {
            get;
        }

        public IPlot Plot
        {
            get;
        }

        public Dratanor.Library.Geometry.Rectangle TableBounds
        {
            get;
        }
    }

    /// <summary>
    /// Same shape as PlotRenderingPackage, with the ArrangeData of the value-space plot control
    /// added and no vector type parameter.
    /// </summary>
    public sealed class ValueSpacePlotRenderingPackage
    {
        public ValueSpacePlotRenderingPackage(IPlot plot, Dratanor.Library.Geometry.Rectangle tableBounds, IMatrixInfoProvider info, Controls.ValueSpacePlotControl.ArrangeData arrangeData)
        {
            Plot = plot ?? throw new ArgumentNullException(nameof(plot));
            Info = info ?? throw new ArgumentNullException(nameof(info));
            ArrangeData = arrangeData;
            TableBounds = tableBounds;
        }

        public Controls.ValueSpacePlotControl.ArrangeData ArrangeData
        {
            get;
        }

        public IMatrixInfoProvider Info
        {
            get;
        }

        public IPlot Plot
        {
            get;
        }

        public Dratanor.Library.Geometry.Rectangle TableBounds
        {
            get;
        }
    }
}
