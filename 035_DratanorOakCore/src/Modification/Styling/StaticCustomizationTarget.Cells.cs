using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// The targets that style the cells selected in a table: the cells themselves (fill, borders) or
/// the text within them (font, alignment, spacing).
/// </summary>
public static class StaticCustomizationTarget
{
    public static IStaticCustomizationTarget CreateCellTarget(CellSelectionTable selectionTable)
        => new SpecificCellsCustomizationTarget(selectionTable.SelectedCellKeys);

    public static IStaticCustomizationTarget CreateTextTarget(CellSelectionTable selectionTable)
        => new TextInSpecificCellsCustomizationTarget(selectionTable.SelectedCellKeys);
}
