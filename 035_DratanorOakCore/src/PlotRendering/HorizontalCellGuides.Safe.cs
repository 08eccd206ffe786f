namespace Dratanor.Oak.Core.PlotRendering;

public partial struct HorizontalCellGuides
{
    /// <summary>
    /// The left edge inside the cell margin.
    /// </summary>
    public double LeftSafe => Left + _margin.Left;

    /// <summary>
    /// The right edge inside the cell margin.
    /// </summary>
    public double RightSafe => Right - _margin.Right;
}
