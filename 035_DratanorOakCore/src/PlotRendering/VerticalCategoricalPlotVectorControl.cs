/*
 * Measures and lays out a vertical categorical plot vector. Create picks a drawing component once
 * from the plot kind. Arrange then passes a PlotVectorArrangePackage through a fixed chain: value
 * axes, category axis, gridlines, axis title labels, the component itself, then several label
 * post-processors. The spacing, axis-break and min/max queries forward to the component when it
 * implements the matching interface, and otherwise return an empty, null or zero result. Measure
 * merges category-axis spacing with the spacing of each auxiliary.
 */
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Components;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class VerticalCategoricalPlotVectorControl : ICategoricalArrangablePlotVectorControl
{
    private readonly IPlotVectorComponent _component;
    private readonly PlotVectorVertical _plotVector;

    /// <summary>
    /// The constructor is private, so instances come only from here. An unsupported plot kind
    /// throws in GetPlotComponent before any object is built.
    /// </summary>
    public static VerticalCategoricalPlotVectorControl Create(PlotVectorVertical plotVector)
    {
        var component = GetPlotComponent(plotVector.PlotKind);

        return new VerticalCategoricalPlotVectorControl(plotVector, component);
    }

    /// <summary>
    /// Only level-difference and value-line auxiliaries reserve space. Any other auxiliary type
    /// adds nothing.
    /// </summary>
    public static SpacingData MeasureAuxiliary(IPlotAuxiliary auxiliary)
    {
        return
            auxiliary switch
            {
                LevelDifferenceAuxiliary levelDifference => LevelDifferenceVerticalComponent.Measure(levelDifference),
                ValueLineAuxiliary valueLine => ValueLineVerticalComponent.Measure(valueLine),
                _ => SpacingData.Empty
            };
    }

    public static SpacingData MeasureCategoryAxis(
        ICategoryAxisDefinition categoryAxisDefinition,
        ICategoryAxisVisual visual)
    {
        // Without a category axis visual, no space is reserved for the axis.
        if (visual == null)
        {
            return SpacingData.Empty;
        }

        // Date category axes use their own measurement. Every other definition uses the generic
        // category measurement.
        var result = categoryAxisDefinition switch
                     {
                         DateCategoryAxisDefinition dateAxisDefinition =>
                             DateAxisVerticalComponent.Measure(dateAxisDefinition, visual),
                         _ => CategoryAxisVerticalComponent.Measure(visual)
                     };

        return result;
    }

    private VerticalCategoricalPlotVectorControl(
        PlotVectorVertical plotVector,
        IPlotVectorComponent component)
    {
        _plotVector = plotVector;
        _component = component;
    }

    IPlotVector IPlotVectorControl.PlotVector => _plotVector;

    public ICategoricalPlotVector CategoricalPlotVector => _plotVector;

    public IPlotVectorComponent Component => _component;

    public PlotVectorVertical PlotVector => _plotVector;

    /// <summary>
    /// Leaves the package as it is unless the space has a horizontal value axis and the vector is a
    /// PlotVectorVertical. Otherwise it replaces only ArrangeMap with the result of arranging the
    /// near and far value axes.
    /// </summary>
    private PlotVectorArrangePackage ArrangeValueAxes(PlotVectorArrangePackage vectorPackage)
    {
        if (vectorPackage.Space is not IHorizontalValueAxisPlotSpace valueSpace)
        {
            return vectorPackage;
        }

        if (vectorPackage.PlotVector is not PlotVectorVertical pv)
        {
            return vectorPackage;
        }

        var result = ValueAxisVerticalComponent.Arrange(
            valueSpace,
            vectorPackage.ArrangeMap,
            pv.NearValueAxis,
            pv.FarValueAxis);

        return vectorPackage with
               {
                   ArrangeMap = result
               };
    }

    private static IPlotVectorComponent GetPlotComponent(PlotKind plotKind)
    {
        // Each supported kind maps to a shared singleton component. Any kind not listed throws
        // InvalidOperationException.
        return plotKind switch
               {
                   PlotKind.LinePlot => LineVerticalPlotComponent.Instance,
                   PlotKind.Bar => BarStackedVerticalPlotComponent.Instance,
                   PlotKind.Stacked100Bar => Stacked100BarVerticalPlotComponent.Instance,
                   PlotKind.ClusteredBar => BarClusteredVerticalPlotComponent.Instance,
                   PlotKind.AreaPlot => AreaStackedVerticalPlotComponent.Instance,
                   PlotKind.Waterfall => WaterfallVerticalPlotComponent.Instance,
                   PlotKind.WaterfallFlex => WaterfallFlexVerticalPlotComponent.Instance,
                   PlotKind.Stacked100AreaPlot => Stacked100AreaVerticalPlotComponent.Instance,
                   PlotKind.FunnelPlot => FunnelVerticalPlotComponent.Instance,
                   PlotKind.Dumbbell => DumbbellVerticalPlotComponent.Instance,
                   _ => throw new InvalidOperationException()
               };
    }

    public PlotVectorArrangePackage Arrange(
        PlotArrangePackage plotPackage,
        PlotVectorArrangePackage vectorPackage)
    {
        #region Exit if the space is zero or lower...

        // A width at or close to zero skips every layout step and returns the package unchanged.
        if (vectorPackage.Space.Bounds.Width.IsLessThanOrCloseTo(0))
        {
            return vectorPackage;
        }
        #endregion Exit if the space is zero or lower...

        // Each step receives the package returned by the previous one, so changing the order
        // changes what later steps find in the package.
        vectorPackage = ArrangeValueAxes(vectorPackage);

        vectorPackage = CategoryAxisVerticalComponent.Arrange(plotPackage, vectorPackage);
        vectorPackage = GridlineComponent.Arrange(plotPackage, vectorPackage);

        vectorPackage = new LayoutAxisTitleLabelProcessor().Process(vectorPackage);

        // The plot-kind component runs after the axis, gridline and title steps and before the
        // label processors, so those processors work on its output.
        vectorPackage = _component.Arrange(
                                           plotPackage,
                                           vectorPackage);

        vectorPackage = new AlternatePositionLabelProcessor().Process(vectorPackage);

        vectorPackage = new NudgeOverlappingLabelsProcessor(10, 1.5).Process(vectorPackage);

        vectorPackage = new CagrShortenPostProcessor().Process(vectorPackage);

        vectorPackage = new LineBreakMapProcessor().Process(vectorPackage);

        return vectorPackage;
    }

    public AuxiliarySpacing CalculateAuxiliarySpacing(IValueAxis primaryAxis)
    {
        if (_component is IAuxiliaryProviderVertical auxiliaryComponent)
        {
            return auxiliaryComponent.CalculateAuxiliaryWidth(PlotVector, primaryAxis);
        }

        return AuxiliarySpacing.Empty;
    }

    public double CalculateAvailableSpace(IMatrixInfoProvider info)
    {
        // Uses the smallest cross-dimension span among the categories. LINQ Min throws on an empty
        // sequence, so at least one category is required.
        var crossDimensionSpan = PlotVector.Categories.Min(x => x.CrossDimensionSpan);

        // For example, with PrimaryIndex 2 and a span of 3, finalIndex is 4. The width then runs
        // from the left edge of column 2 to the right edge of column 4, minus the left and right
        // cell margins.
        var finalIndex = PlotVector.PrimaryIndex + crossDimensionSpan - 1;

        var width = info.GetColumnRight(finalIndex) - info.GetColumnLeft(PlotVector.PrimaryIndex);

        width -= PlotVector.CellMargin.Left + PlotVector.CellMargin.Right;

        // Clamped so that margins wider than the columns yield 0 rather than a negative width.
        return Math.Max(0, width);
    }

    public AxisBreak? CalculateAxisBreak(double resolution, IMatrixInfoProvider info, double dataMinValue, double dataMaxValue)
    {
        if (_component is IAxisBreakProviderVertical axisComponent)
        {
            return axisComponent.CalculateAxisBreak(PlotVector, resolution, info, dataMinValue, dataMaxValue);
        }

        return null;
    }

    public (double minValue, double maxValue) CalculateMinMax()
    {
        if (_component is IPlotValueProvider valueProv)
        {
            return valueProv.CalculateMinMax(PlotVector);
        }

        // A component that supplies no values reports a range of (0, 0).
        return (0, 0);
    }

    public SpacingData Measure(IPlotSpaceDefinition definition)
    {
        // Any definition that is not categorical reserves no space.
        if (definition is not CategoricalPlotSpaceDefinition space)
        {
            return SpacingData.Empty;
        }

        var result = MeasureCategoryAxis(space.CategoryAxisDefinition, _plotVector.CategoryAxis);
        
        // Folds each auxiliary's measurement into the category-axis spacing by part-wise maximum.
        // With no auxiliaries, the axis spacing is returned unchanged.
        result = _plotVector.Auxiliaries.Aggregate(result,
                                                   (a, x) => a.PartwiseMax(MeasureAuxiliary(x)));

        return result;
    }
}
