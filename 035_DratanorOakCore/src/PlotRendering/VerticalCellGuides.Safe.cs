namespace Dratanor.Oak.Core.PlotRendering;

public partial struct VerticalCellGuides
{
    /// <summary>
    /// The top edge inside the cell margin.
    /// </summary>
    public double TopSafe => Top + _margin.Top;

    /// <summary>
    /// The bottom edge inside the cell margin.
    /// </summary>
    public double BottomSafe => Bottom - _margin.Bottom;
}
