/*
 * Adapts a value-based category axis and its category visual to the value-axis interfaces, so
 * value-axis layout code such as the vertical component can place it. Range, tick spacing and
 * resolution come from the ValueCategoryAxis, while title, identifier and style fields come from
 * the category visual. Instances are built only through Create, which assembles a ValueAxisStyle
 * and a label template that wraps the category axis's own template.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public class ValueCategoryAxisProxy : IValueAxis, IMajorTickAxis, IValueAxisVisual, IAxisVisual
{
    private readonly ICategoryAxisVisual _categoryAxisVisual;
    private readonly ValueCategoryAxis _valueCategoryAxis;

    public static ValueCategoryAxisProxy Create(
        ValueCategoryAxis valueCategoryAxis,
        ICategoryAxisVisual categoryAxisVisual,
        Position tickPosition,
        Vector chartDirection)
    {
        // Copies the category style's fill, tick mark position, z order and line thickness, with
        // the given tickPosition as the style's position.
        var style = new ValueAxisStyle(
            categoryAxisVisual.Style.Fill,
            tickPosition,
            categoryAxisVisual.Style.TickMarkPosition,
            categoryAxisVisual.Style.ZOrder,
            categoryAxisVisual.Style.LineThickness);

        // The lambda captures the category axis, so labels are produced by its template each time
        // one is requested.
        var labelTemplate = new ChartLabelNumberTemplate((value, requiredDecimals) =>
            GenerateLabel(valueCategoryAxis, value, requiredDecimals));

        return new ValueCategoryAxisProxy(valueCategoryAxis, categoryAxisVisual, style, labelTemplate, chartDirection);
    }

    private ValueCategoryAxisProxy(ValueCategoryAxis valueCategoryAxis, ICategoryAxisVisual categoryAxisVisual, ValueAxisStyle style, ChartLabelNumberTemplate labelTemplate, Vector chartDirection)
    {
        _valueCategoryAxis = valueCategoryAxis;
        _categoryAxisVisual = categoryAxisVisual;
        Style = style;
        LabelTemplate = labelTemplate;
        ChartDirection = chartDirection;
    }

    /// <summary>
    /// The proxy never reports an axis break and has no break visuals.
    /// </summary>
    public AxisBreak? AxisBreak => null;
    public ImmutableArray<AxisBreakVisual> AxisBreaks => ImmutableArray<AxisBreakVisual>.Empty;
    public ChartLabel AxisTitle => _categoryAxisVisual.AxisTitle;
    
    public Vector ChartDirection { get; }
    public SyntaxNodeIdentifier Identifier => _categoryAxisVisual.Identifier;
    
    public ChartLabelNumberTemplate LabelTemplate { get; }
    
    public double MajorTick => _valueCategoryAxis.MajorTick;
    public double MaxValue => _valueCategoryAxis.MaxValue;
    public double MinValue => _valueCategoryAxis.MinValue;
    public double Resolution => _valueCategoryAxis.Resolution;
    public int ZOrder => Style.ZOrder;
    public ValueAxisStyle Style { get; }
    
    /// <summary>
    /// Rewrites a generic LabelPlacementOutside as AxisLabelPlacementOutside.All, the form the
    /// vertical component's CreateLabel accepts, where a generic outside placement would throw;
    /// other placements pass through unchanged.
    /// </summary>
    static ChartLabel GenerateLabel(ValueCategoryAxis valueCategoryAxis, double value, int requiredDecimals)
    {
        var label = valueCategoryAxis.LabelTemplate.CreateLabel(value, requiredDecimals);
        if (label?.LabelPlacement is LabelPlacementOutside)
        {
            label = ChartLabel.Create(label.Element, AxisLabelPlacementOutside.All);
        }
        return label;
    }
    
    /// <summary>
    /// Gridlines fall on exactly the major tick positions.
    /// </summary>
    public IEnumerable<Tick> GetGridlines()
    {
        return GetMajorTickmarks();
    }
    
    public IEnumerable<Tick> GetMajorTickmarks()
    {
        // Passes this proxy, so the ticks use the category axis's min, max and major tick values
        // exposed above.
        return ValueAxisModule.CalculateMajorTicks(this);
    }

    public IValueAxis WithResolution(double resolution)
    {
        return new ValueCategoryAxisProxy(_valueCategoryAxis, _categoryAxisVisual, Style, LabelTemplate, ChartDirection);
    }
}
