namespace Dratanor.Oak.Core.Filtering;

/// <summary>
/// The parts of a page object a modifier or node belongs to; bit flags, so domains combine.
/// </summary>
[Flags]
public enum FilterDomain
{
    None = 0,
    Cells = 1 << 0,
    Graphics = 1 << 1,
    Text = 1 << 2,
    Canvas = 1 << 3,
    CellLabels = 1 << 4,
    Element = Cells,
    Viewing = Cells | Graphics | Text | Canvas,
}
