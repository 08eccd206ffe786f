/*
 * Presents a category axis that carries a numeric scale as a value axis, so that value-axis layout
 * code can arrange it. The numeric range, tick step and resolution come from the wrapped
 * ValueCategoryAxis, while the title, identifier and style settings come from the category visual.
 * Create builds the value-axis style and a label template that rewrites outside placements into
 * the axis-specific form. The proxy reports no axis breaks, and its gridlines are its major ticks.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering;

public class ValueCategoryAxisProxy : IValueAxis, IMajorTickAxis, IValueAxisVisual, IAxisVisual
{
    private readonly ICategoryAxisVisual _categoryAxisVisual;
    private readonly ValueCategoryAxis _valueCategoryAxis;

    public AxisBreak? AxisBreak => null;

    public ImmutableArray<AxisBreakVisual> AxisBreaks => ImmutableArray<AxisBreakVisual>.Empty;

    public ChartLabel? AxisTitle => _categoryAxisVisual.AxisTitle;

    public Vector ChartDirection { get; }

    public SyntaxNodeIdentifier Identifier => _categoryAxisVisual.Identifier;

    public ChartLabelNumberTemplate LabelTemplate { get; }

    public double MajorTick => _valueCategoryAxis.MajorTick;
    public double MaxValue => _valueCategoryAxis.MaxValue;

    public double MinValue => _valueCategoryAxis.MinValue;

    public double Resolution => _valueCategoryAxis.Resolution;

    public ValueAxisStyle Style { get; }

    /// <summary>
    /// tickPosition becomes the style's Position, which the vertical component uses to choose the
    /// tick direction; fill, tickmark position, z-order and thickness are copied from the category
    /// style.
    /// </summary>
    public static ValueCategoryAxisProxy Create(ValueCategoryAxis valueCategoryAxis,
        ICategoryAxisVisual categoryAxisVisual, Dratanor.Elements.Primitives.Position tickPosition, Vector chartDirection)
    {
        var valueAxisStyle = new ValueAxisStyle(categoryAxisVisual.Style.Fill, tickPosition,
            categoryAxisVisual.Style.TickMarkPosition, categoryAxisVisual.Style.ZOrder, categoryAxisVisual.Style.LineThickness);
        
        var template = new ChartLabelNumberTemplate((value, requiredDecimals) =>
            GenerateLabel(valueCategoryAxis, value, requiredDecimals));

        return new ValueCategoryAxisProxy(valueCategoryAxis, categoryAxisVisual, valueAxisStyle, template,
            chartDirection);
    }

    /// <summary>
    /// A plain outside placement is replaced with AxisLabelPlacementOutside.All, because the
    /// vertical component's label placement handling accepts only the axis-specific outside
    /// placement or none and throws for other types.
    /// </summary>
    private static ChartLabel GenerateLabel(ValueCategoryAxis valueCategoryAxis, double value, int requiredDecimals)
    {
        var label = valueCategoryAxis.LabelTemplate.CreateLabel(value, requiredDecimals);

        if (label?.LabelPlacement is LabelPlacementOutside)
            label = ChartLabel.Create(label.Element, AxisLabelPlacementOutside.All);

        return label!;
    }

    private ValueCategoryAxisProxy(ValueCategoryAxis valueCategoryAxis, ICategoryAxisVisual categoryAxisVisual,
        ValueAxisStyle style, ChartLabelNumberTemplate labelTemplate, Vector chartDirection)
    {
        _valueCategoryAxis = valueCategoryAxis;
        _categoryAxisVisual = categoryAxisVisual;
        Style = style;
        LabelTemplate = labelTemplate;
        ChartDirection = chartDirection;
    }

    public IEnumerable<Tick> GetGridlines() => GetMajorTickmarks();

    public IEnumerable<Tick> GetMajorTickmarks() =>
        ValueAxisModule.CalculateMajorTicks(this).AsEnumerable();

    /// <summary>
    /// Builds a new proxy from the same wrapped axis, visual, style, template and direction.
    /// </summary>
    public IValueAxis WithResolution(double resolution) => new ValueCategoryAxisProxy(_valueCategoryAxis,
        _categoryAxisVisual, Style, LabelTemplate, ChartDirection);
}
