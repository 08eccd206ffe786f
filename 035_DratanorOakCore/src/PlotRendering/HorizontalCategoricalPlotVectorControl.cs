/*
 * Measures and arranges a horizontal categorical plot vector, handing the work that depends on the
 * plot kind to a component chosen once from that kind. Measuring combines the category axis
 * spacing with each auxiliary's spacing. Arranging passes the vector package through a fixed
 * pipeline: value axes, category axis, gridlines, axis titles, the plot component, then label
 * processors. Auxiliary spacing, axis breaks and value ranges come from the component only when it
 * implements the matching interface; otherwise empty, null or zero defaults are returned.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Components;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class HorizontalCategoricalPlotVectorControl : ICategoricalArrangablePlotVectorControl
{
    private readonly IPlotVectorComponent _component;
    private readonly PlotVectorHorizontal _plotVector;

    IPlotVector IPlotVectorControl.PlotVector => _plotVector;
    public ICategoricalPlotVector CategoricalPlotVector => _plotVector;

    public IPlotVectorComponent Component => _component;
    public PlotVectorHorizontal PlotVector => _plotVector;

    /// <summary>
    /// The constructor is private, so Create is the way to build one; a plot kind with no component
    /// throws here.
    /// </summary>
    public static HorizontalCategoricalPlotVectorControl Create(PlotVectorHorizontal plotVector)
    {
        return new HorizontalCategoricalPlotVectorControl(plotVector, GetPlotComponent(plotVector.PlotKind));
    }
    /// <summary>
    /// Only level-difference and value-line auxiliaries take up space; any other auxiliary measures
    /// as empty.
    /// </summary>
    public static SpacingData MeasureAuxiliary(IPlotAuxiliary auxiliary)
    {
        return auxiliary switch
        {
            LevelDifferenceAuxiliary x => LevelDifferenceHorizontalComponent.Measure(x),
            ValueLineAuxiliary x => ValueLineHorizontalComponent.Measure(x),
            _ => SpacingData.Empty
        };
    }
    /// <summary>
    /// Without a visual no axis is drawn, so no spacing is needed. Date axis definitions get their
    /// own measuring; all others use the generic category axis measuring.
    /// </summary>
    public static SpacingData MeasureCategoryAxis(ICategoryAxisDefinition categoryAxisDefinition, ICategoryAxisVisual? visual)
    {
        if (visual is null) return SpacingData.Empty;

        return categoryAxisDefinition switch
        {
            DateCategoryAxisDefinition x => DateAxisHorizontalComponent.Measure(x, visual),
            _ => CategoryAxisHorizontalComponent.Measure(visual)
        };
    }

    private HorizontalCategoricalPlotVectorControl(PlotVectorHorizontal plotVector, IPlotVectorComponent component)
    {
        _plotVector = plotVector;
        _component = component;
    }
    /// <summary>
    /// Returns the package unchanged unless its space has a vertical value axis and its vector is
    /// horizontal; otherwise returns a copy whose arrange map includes the near and far value axes.
    /// </summary>
    private static PlotVectorArrangePackage ArrangeValueAxes(PlotVectorArrangePackage vectorPackage)
    {
        if (vectorPackage.Space is not IVerticalValueAxisPlotSpace valueSpace) return vectorPackage;
        if (vectorPackage.PlotVector is not PlotVectorHorizontal vector) return vectorPackage;

        var arrangeMap = ValueAxisHorizontalComponent.Arrange(valueSpace, vectorPackage.ArrangeMap, vector.NearValueAxis, vector.FarValueAxis);
        return vectorPackage with { ArrangeMap = arrangeMap };
    }
    /// <summary>
    /// Maps each supported plot kind to a shared component instance; any other kind throws
    /// InvalidOperationException.
    /// </summary>
    private static IPlotVectorComponent GetPlotComponent(PlotKind plotKind) => plotKind switch
    {
        PlotKind.LinePlot => LineHorizontalPlotComponent.Instance,
        PlotKind.StackedColumn => ColumnStackedHorizontalPlotComponent.Instance,
        PlotKind.Stacked100Column => Stacked100ColumnHorizontalPlotComponent.Instance,
        PlotKind.ClusteredColumn => ColumnClusteredHorizontalPlotComponent.Instance,
        PlotKind.AreaPlot => AreaStackedHorizontalPlotComponent.Instance,
        PlotKind.WaterfallFlex => WaterfallFlexHorizontalPlotComponent.Instance,
        PlotKind.Waterfall => WaterfallHorizontalPlotComponent.Instance,
        PlotKind.Stacked100AreaPlot => Stacked100AreaHorizontalPlotComponent.Instance,
        PlotKind.Mekko => MekkoHorizontalPlotComponent.Instance,
        PlotKind.Mekko100 => Mekko100HorizontalPlotComponent.Instance,
        PlotKind.Dumbbell => DumbbellHorizontalPlotComponent.Instance,
        _ => throw new InvalidOperationException(),
    };
    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        // A space with no positive height has nothing to lay out, so the package comes back
        // untouched and none of the steps run.
        if (vectorPackage.Space.Bounds.Height.IsLessThanOrCloseTo(0.0)) return vectorPackage;

        // Each step receives the package the previous one returned, so the value axes are already
        // in the arrange map when the category axis and the later steps run.
        vectorPackage = ArrangeValueAxes(vectorPackage);

        vectorPackage = CategoryAxisHorizontalComponent.Arrange(plotPackage, vectorPackage);
        vectorPackage = GridlineComponent.Arrange(plotPackage, vectorPackage);
        vectorPackage = new LayoutAxisTitleLabelProcessor().Process(vectorPackage);
        vectorPackage = _component.Arrange(plotPackage, vectorPackage);
        // These label processors run after the plot component, so they work on the labels it has
        // just placed.
        vectorPackage = new AlternatePositionLabelProcessor().Process(vectorPackage);
        vectorPackage = new NudgeOverlappingLabelsProcessor(10, 1.5).Process(vectorPackage);
        vectorPackage = new CagrShortenPostProcessor().Process(vectorPackage);
        vectorPackage = new LineBreakMapProcessor().Process(vectorPackage);

        return vectorPackage;
    }
    public AuxiliarySpacing CalculateAuxiliarySpacing(IValueAxis primaryAxis)
    {
        return _component is IAuxiliaryProviderHorizontal provider
            ? provider.CalculateAuxiliaryHeight(PlotVector, primaryAxis)
            : AuxiliarySpacing.Empty;
    }
    public double CalculateAvailableSpace(IMatrixInfoProvider info)
    {
        // The smallest cross-dimension span among the categories limits the rows used. Example:
        // primary index 2 and smallest span 3 measure from the top of row 2 to the bottom of row
        // 4, minus the top and bottom cell margins, never below 0.
        var minCrossSpan = PlotVector.Categories.Min(x => x.CrossDimensionSpan);
        var maxPrimaryIndex = PlotVector.PrimaryIndex + minCrossSpan - 1;

        var space = info.GetRowBottom(maxPrimaryIndex) - info.GetRowTop(PlotVector.PrimaryIndex);
        space -= PlotVector.CellMargin.Top + PlotVector.CellMargin.Bottom;

        return Math.Max(0, space);
    }
    public AxisBreak? CalculateAxisBreak(double resolution, IMatrixInfoProvider info, double dataMinValue, double dataMaxValue)
    {
        return _component is IAxisBreakProviderHorizontal provider
            ? provider.CalculateAxisBreak(PlotVector, resolution, info, dataMinValue, dataMaxValue)
            : null;
    }
    public (double minValue, double maxValue) CalculateMinMax()
    {
        return _component is IPlotValueProvider provider
            ? provider.CalculateMinMax(PlotVector)
            : (0, 0);
    }
    public SpacingData Measure(IPlotSpaceDefinition definition)
    {
        // Only categorical space definitions get spacing; any other definition measures as empty.
        if (definition is not CategoricalPlotSpaceDefinition categorical) return SpacingData.Empty;

        var spacing = MeasureCategoryAxis(categorical.CategoryAxisDefinition, _plotVector.CategoryAxis);

        // Each auxiliary can only widen the spacing, because the parts are combined by maximum, so
        // the result covers the largest need in each part.
        spacing = _plotVector.Auxiliaries.Aggregate(spacing, (a, x) => a.PartwiseMax(MeasureAuxiliary(x)));

        return spacing;
    }
}
