/*
 * Presents a category axis visual together with its DateCategoryAxis as an IDateAxisVisual. The
 * title and identifier come from the visual, the label template and visibility settings come from
 * the date axis, and the style is built from the visual's fill, line thickness and z-order.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public class DateCategoryAxisVisualProxy : IDateAxisVisual
{
    private readonly DateAxisStyle _style;

    public static DateCategoryAxisVisualProxy Create(DateCategoryAxis valueCategoryAxis, ICategoryAxisVisual categoryAxisVisual, Position tickPosition)
    {
        // The style is built once per proxy here, and both Style and ZOrder read from it.
        var style = new DateAxisStyle(categoryAxisVisual.Style.Fill, categoryAxisVisual.Style.LineThickness, categoryAxisVisual.Style.ZOrder);
        return new DateCategoryAxisVisualProxy(valueCategoryAxis, categoryAxisVisual, style);
    }

    /// <summary>
    /// The constructor is private, so instances are created only through Create.
    /// </summary>
    private DateCategoryAxisVisualProxy(DateCategoryAxis dateCategoryAxis, ICategoryAxisVisual categoryAxisVisual, DateAxisStyle style)
    {
        DateCategoryAxis = dateCategoryAxis;
        CategoryAxisVisual = categoryAxisVisual;
        _style = style;
    }

    public ChartLabel? AxisTitle => CategoryAxisVisual.AxisTitle;
    public ICategoryAxisVisual CategoryAxisVisual { get; }
    public DateCategoryAxis DateCategoryAxis { get; }
    public SyntaxNodeIdentifier Identifier => CategoryAxisVisual.Identifier;
    public ChartLabelDateTemplate LabelTemplate => DateCategoryAxis.LabelTemplate;
    public AxisLevelCollection LabelVisibility => DateCategoryAxis.LabelVisibility;
    public DateAxisStyle Style => _style;
    public int ZOrder => _style.ZOrder;
    public AxisLevelCollection TickmarkVisibility => DateCategoryAxis.TickmarkVisibility;
}
