using Grunt.Chromatics;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Holds the constructor values as given, without validation.
/// </summary>
public sealed class CategoryAxisStyle(Color fill, TickmarkPosition tickMarkPosition, double lineThickness, int zOrder)
{
    /// <summary>
    /// Gets the fill for the division lines.
    /// </summary>
    public Color Fill => fill;

    /// <summary>
    /// Gets the line thickness for divion lines.
    /// </summary>
    public double LineThickness => lineThickness;

    /// <summary>
    /// Gets the position of the categories on the axis, either on or between tick marks.
    /// </summary>
    public TickmarkPosition TickMarkPosition => tickMarkPosition;

    /// <summary>
    /// Gets the bottom most value line zOrder.
    /// </summary>
    public int ZOrder => zOrder;
}
