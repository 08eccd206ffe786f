namespace Dratanor.Oak.Core.Enums;

/// <summary>
/// The sides of one table cell whose border a command changes.
/// </summary>
[Flags]
public enum CellBorderEdges
{
    None = 0,
    West = 1,
    East = 2,
    North = 4,
    South = 8
}
