/*
 * Bundles what rendering one vertical plot vector needs: the vector, its arrange data, horizontal
 * cell guides, plot guides and a clipping tracker. It also provides an extension that turns a data
 * value into a coordinate relative to the plot origin.
 */
namespace Dratanor.Oak.Core.PlotRendering
{
    using Dratanor.Library.Extensions;
    using Dratanor.Oak.Core.Plotting;

    using System;

    public static class PlotVectorVerticalRenderingPackageExtensions
    {
        public static double GetUnclippedPositionFromDataValue(this PlotVectorVerticalRenderingPackage vectorData, double dataValue)
        {
            var position = vectorData.ArrangeData.ValueAxis.GetUnclippedPosition(dataValue);
            // Origin - (-position) equals Origin + position, so coordinates grow with the axis
            // position. For example, origin 40 and position 120 give 160. The sign is the opposite
            // of the horizontal package.
            return vectorData.PlotGuides.Origin - (-position);
        }
    }

    public sealed class PlotVectorVerticalRenderingPackage
    {
        /// <summary>
        /// The vector, arrange data and clipping tracker must be non-null; the guides are stored as
        /// given.
        /// </summary>
        public PlotVectorVerticalRenderingPackage(PlotVectorVertical plotVector, PlotVectorArrangeData vectorArrangeData, HorizontalCellGuides cellGuides, PlotGuides plotGuides, ClippingTracker clippingTracker)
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

        public HorizontalCellGuides CellGuides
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

        public PlotVectorVertical PlotVector
        {
            get;
        }
    }
}
