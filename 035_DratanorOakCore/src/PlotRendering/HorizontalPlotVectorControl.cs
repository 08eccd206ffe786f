/*
 * Connects one horizontal plot vector to the component that arranges and renders it. Create
 * chooses the component from the vector's PlotKind, always wrapping a series component in a
 * HorizontalPlotComponent. Layout queries are forwarded to that component, with empty defaults
 * when it lacks the capability. Render first finds the vertical band of rows the vector occupies,
 * turns the arranged data into plot guides inside that band, and bundles both with a fresh
 * ClippingTracker. The component then adds artifacts through the plot package, so Render itself
 * returns an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Elements;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering
{
    public sealed class HorizontalPlotVectorControl: IArrangablePlotVectorControl
    {
        private readonly IPlotComponentHorizontal _plotComponent;
    
        /// <summary>
        /// Fails with NotSupportedException for any plot kind GetRenderer does not list.
        /// </summary>
        public static HorizontalPlotVectorControl Create(PlotVectorHorizontal vector)
        {
            return new HorizontalPlotVectorControl(vector, GetRenderer(vector.PlotKind));
        }
        
        /// <summary>
        /// Neither argument is checked here. A null component only fails later, when Arrange or
        /// Render use it.
        /// </summary>
        public HorizontalPlotVectorControl(PlotVectorHorizontal plotVector, IPlotComponentHorizontal plotComponent)
        {
            PlotVector = plotVector;
            _plotComponent = plotComponent;
        }

        ICategoricalPlotVector IArrangableVector.PlotVector => PlotVector;
        public IPlotComponentHorizontal PlotComponent => _plotComponent;

        public PlotVectorHorizontal PlotVector { get; }
        public ValueAxisKey ValueAxisKey => PlotVector.ValueAxisKey;


        /// <summary>
        /// Uses the smallest Span among the categories, so the band covers rows that every category
        /// spans. With PrimaryIndex 2 and spans 3 and 4, the band runs from the top of row 2 to the
        /// bottom of row 4, offset by the table top. Enumerable.Min throws on an empty sequence, so
        /// Categories must not be empty.
        /// </summary>
        private static VerticalCellGuides CalculateCellGuides(
            PlotVectorHorizontal vector, Rectangle tableBounds, IMatrixInfoProvider info)
        {
            int primaryIndex = vector.PrimaryIndex;
            int minSpan = vector.Categories.Min(x => x.Span);

            double originY = tableBounds.Top + info.GetRowTop(primaryIndex);
            double limitY = tableBounds.Top + info.GetRowBottom(primaryIndex + minSpan - 1);
            return new VerticalCellGuides(originY, limitY, vector.CellMargin);
        }

        /// <summary>
        /// Guides are first computed over the safe height of the cell, then subtracted from
        /// BottomSafe, which anchors them to the bottom edge of the safe cell area.
        /// </summary>
        private static PlotGuides CalculatePlotGuides(PlotVectorArrangeData vectorArrangeData, ref VerticalCellGuides cellGuides)
        {
            PlotGuides plotGuides = PlotControlResources.CalculatePlotGuides(cellGuides.HeightSafe, vectorArrangeData);
            plotGuides = cellGuides.BottomSafe - plotGuides;
            return plotGuides;
        }
        
        /// <summary>
        /// Maps each supported plot kind to its series component inside a HorizontalPlotComponent.
        /// Every listed kind uses that component's shared Instance, while the wrapper is new on
        /// each call.
        /// </summary>
        private static IPlotComponentHorizontal GetRenderer(PlotKind plotKind)
        {
            switch (plotKind)
            {
                case PlotKind.LinePlot: return new HorizontalPlotComponent(LineHorizontalPlotComponent.Instance);
                case PlotKind.StackedColumn: return new HorizontalPlotComponent(ColumnStackedHorizontalPlotComponent.Instance);
                case PlotKind.Stacked100Column: return new HorizontalPlotComponent(Stacked100ColumnHorizontalPlotComponent.Instance);
                case PlotKind.Stacked100AreaPlot: return new HorizontalPlotComponent(Stacked100AreaHorizontalPlotComponent.Instance);
                case PlotKind.AreaPlot: return new HorizontalPlotComponent(AreaStackedHorizontalPlotComponent.Instance);
                case PlotKind.ClusteredColumn: return new HorizontalPlotComponent(ColumnClusteredHorizontalPlotComponent.Instance);
                case PlotKind.Waterfall: return new HorizontalPlotComponent(WaterfallHorizontalPlotComponent.Instance);
                case PlotKind.Mekko: return new HorizontalPlotComponent(MekkoHorizontalPlotComponent.Instance);
                case PlotKind.Mekko100: return new HorizontalPlotComponent(Mekko100HorizontalPlotComponent.Instance);
            }

            throw new NotSupportedException($"Unrecognized plot kind: [{plotKind}]");
        }
        
        /// <summary>
        /// The vector's own component decides the layout map.
        /// </summary>
        public IPlotArrangeMap Arrange(PlotVectorArrangePackage plotData)
        {
            return _plotComponent.Arrange(plotData, PlotVector);
        }

        public AuxiliarySpacing CalculateAuxiliarySpacing(IValueAxis primaryAxis)
        {
            return (_plotComponent as IAuxiliaryProviderHorizontal)?.CalculateAuxiliaryHeight(PlotVector, primaryAxis) ?? AuxiliarySpacing.Empty;
        }

        /// <summary>
        /// Gives the usable height of the same band CalculateCellGuides uses, minus the top and
        /// bottom cell margins. For example, a band from row top 30 to row bottom 90 with margins
        /// of 5 and 5 gives 50. Margins larger than the band clamp the result to 0.
        /// </summary>
        public double CalculateAvailableSpace(IMatrixInfoProvider info)
        {
            int minSpan = PlotVector.Categories.Min(x => x.Span);
            int indexEnd = PlotVector.PrimaryIndex + minSpan - 1;
            double height = info.GetRowBottom(indexEnd) - info.GetRowTop(PlotVector.PrimaryIndex);
            height -= (PlotVector.CellMargin.Top + PlotVector.CellMargin.Bottom);
            return Math.Max(0, height);
        }
        /// <summary>
        /// Gives null when the component cannot compute axis breaks.
        /// </summary>
        public AxisBreak? CalculateAxisBreak(double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
        {
            return (_plotComponent as IAxisBreakProviderHorizontal)?.CalculateAxisBreak(PlotVector, resolution, matrixInfoProvider, dataMinValue, dataMaxValue);
        }

        /// <summary>
        /// Gives (0, 0) when the component does not report a value range.
        /// </summary>
        public (double Minimum, double Maximum) CalculateMinMax()
        {
            return (_plotComponent as IPlotValueProvider)?.CalculateMinMax(PlotVector) ?? (0, 0);
        }
        /// <summary>
        /// Only arrangeData is checked for null. plotPackage is read directly, so a null package
        /// fails as soon as its bounds are used.
        /// </summary>
        public IEnumerable<IRenderArtifact> Render(PlotRenderingPackage plotPackage, PlotVectorArrangeData arrangeData)
        {
            if (arrangeData == null)
            {
                throw new ArgumentNullException(nameof(arrangeData));
            }
            
            PlotVectorHorizontal vector = PlotVector;
            PlotVectorArrangeData vectorArrangeData = arrangeData;
            
            VerticalCellGuides cellGuides = CalculateCellGuides(vector, plotPackage.TableBounds, plotPackage.Info);
            // An invalid cell band, such as one too small for its margins, draws nothing.
            if (!cellGuides.IsValid)
            {
                return Enumerable.Empty<IRenderArtifact>();
            }
            
            PlotGuides plotGuides = CalculatePlotGuides(vectorArrangeData, ref cellGuides);
            // A NaN guide length means the arranged data could not be mapped onto the band, so
            // nothing is drawn.
            if (double.IsNaN(plotGuides.AbsoluteLength))
            {
                return Enumerable.Empty<IRenderArtifact>();
            }

            // A new tracker per render keeps clipping state from one render out of the next. The
            // series and clipping components share it through the package.
            var tracker = new ClippingTracker();

            PlotVectorHorizontalRenderingPackage renderingPackage = new PlotVectorHorizontalRenderingPackage(
                vector, 
                vectorArrangeData, 
                cellGuides, 
                plotGuides,
                tracker);
            
            // Artifacts are added through plotPackage by the components, not returned.
            _plotComponent.Render(plotPackage, renderingPackage);
            
            return Enumerable.Empty<IRenderArtifact>();
        }
        
    }
}
