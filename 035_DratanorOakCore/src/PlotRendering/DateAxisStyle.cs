using Grunt.Chromatics;
namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Defines the visual appearance of a date axis, including line color, line thickness, and Z-order.
/// </summary>
public sealed record DateAxisStyle
{
    /// <summary>
    /// Plain value record; nothing here checks the thickness or Z-order values.
    /// </summary>
    public DateAxisStyle(Color LineColor, double LineThickness, int ZOrder)
    { 
        this.LineColor = LineColor;
        this.LineThickness = LineThickness;
        this.ZOrder = ZOrder;
    }

    /// <summary>
    /// Gets the color used to draw the axis line.
    /// </summary>
    public Color LineColor { get; init; }

    /// <summary>
    /// Gets the thickness of the axis line.
    /// </summary>
    public double LineThickness { get; init; }

    /// <summary>
    /// Gets the Z-order of the axis, controlling relative rendering order.
    /// </summary>
    public int ZOrder { get; init; }

    public void Deconstruct(out Color LineColor, out double LineThickness, out int ZOrder)
    {
        LineColor = this.LineColor;
        LineThickness = this.LineThickness;
        ZOrder = this.ZOrder;
    }
}
