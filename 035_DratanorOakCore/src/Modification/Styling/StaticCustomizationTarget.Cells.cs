using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// The targets that style the cells selected in a table: the cells themselves (fill, borders) or
/// the text within them (font, alignment, spacing); and the composite target of a multiple selection.
/// </summary>
public static partial class StaticCustomizationTarget
{
    public static IStaticCustomizationTarget CreateCellTarget(CellSelectionTable selectionTable)
        => new SpecificCellsCustomizationTarget(selectionTable.SelectedCellKeys);

    public static IStaticCustomizationTarget CreateTextTarget(CellSelectionTable selectionTable)
        => new TextInSpecificCellsCustomizationTarget(selectionTable.SelectedCellKeys);

    /// <summary>
    /// One target over several: a selection of many auxiliaries or shapes is styled as their composite.
    /// </summary>
    public static IStaticCustomizationTarget Compose<TTarget>(IEnumerable<TTarget> targets)
        where TTarget : IStaticCustomizationTarget
        => CompositeCustomizationTarget.Create(targets.Select(x => (IStaticCustomizationTarget)x));
}
