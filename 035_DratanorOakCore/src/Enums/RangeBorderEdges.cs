namespace Dratanor.Oak.Core.Enums;

/// <summary>
/// The borders of a range of selected cells: its outer sides and the lines between its cells.
/// </summary>
[Flags]
public enum RangeBorderEdges
{
    None = 0,
    West = 1,
    East = 2,
    North = 4,
    South = 8,
    InnerVertical = 16,
    InnerHorizontal = 32,
    All = West | East | North | South | InnerVertical | InnerHorizontal
}
