/*
 * Bundles what rendering one horizontal plot vector needs: the vector, its arrange data, vertical
 * cell guides, plot guides and a clipping tracker. The extension method turns a data value into a
 * coordinate measured from the plot origin, using the value axis in the arrange data. A generic
 * package that wraps only a vector is defined alongside.
 */
namespace Dratanor.Oak.Core.PlotRendering
{
    using Dratanor.Library.Extensions;
    using Dratanor.Oak.Core.Plotting;

    using System;

    public static class PlotVectorHorizontalRenderingPackageExtensions
    {
        /// <summary>
        /// Subtracts the axis position from the origin, so larger axis positions give smaller
        /// coordinates. For example, origin 300 and position 120 give 180. The vertical package
        /// adds the position instead.
        /// </summary>
        public static double GetUnclippedPositionFromDataValue(this PlotVectorHorizontalRenderingPackage vectorData, double dataValue)
        {
            var position = vectorData.ArrangeData.ValueAxis.GetUnclippedPosition(dataValue);
            return vectorData.PlotGuides.Origin - position;
        }
    }

    public sealed class PlotVectorHorizontalRenderingPackage
    {
        /// <summary>
        /// The vector, arrange data and clipping tracker must be non-null; the guides are value
        /// arguments stored as given.
        /// </summary>
        public PlotVectorHorizontalRenderingPackage(PlotVectorHorizontal plotVector, PlotVectorArrangeData vectorArrangeData, VerticalCellGuides cellGuides, PlotGuides plotGuides, ClippingTracker clippingTracker)
        {
            PlotVector = plotVector ?? throw new ArgumentNullException(nameof(plotVector));
            ArrangeData = vectorArrangeData ?? throw new ArgumentNullException(nameof(vectorArrangeData));
            ClippingTracker = clippingTracker ?? throw new ArgumentNullException(nameof(clippingTracker));
            PlotGuides = plotGuides;
            CellGuides = cellGuides;
        }

        public PlotVectorArrangeData ArrangeData
        {
            get;
        }

        public VerticalCellGuides CellGuides
        {
            get;
        }

        public ClippingTracker ClippingTracker
        {
            get;
        }

        public PlotGuides PlotGuides
        {
            get;
        }

        public PlotVectorHorizontal PlotVector
        {
            get;
        }
    }

    public sealed class PlotVectorRenderingPackage<TVector>
        where TVector : class, IPlotVector
    {
        /// <summary>
        /// Only the vector is kept, and it must not be null; the class constraint allows the null
        /// check.
        /// </summary>
        public PlotVectorRenderingPackage(TVector plotVector)
        {
            PlotVector = plotVector ?? throw new ArgumentNullException(nameof(plotVector));
        }

        public TVector PlotVector
        {
            get;
        }
    }
}
