/*
 * Builds the selection object that matches a page object's concrete type, keyed by that object's
 * own key. Agenda chapters and tables of contents share one selection type, and any type not
 * listed throws NotSupportedException.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.SelectionSystem;

public static class PageObjectSelectionFactory
{
    public static IPageObjectSelection Create(IPageObject pageObject)
    {
        var key = pageObject.Key;

        return pageObject switch
        {
            TableObject => TableObjectSelection.Create(key),
            LegendObject => new LegendObjectSelection(key),
            ChartObject => ChartObjectSelection.Create(key),
            ChartLegendObject => ChartLegendObjectSelection.Create(key),
            GanttObject => GanttObjectSelection.Create(key),
            AgendaChapterObject or AgendaTableOfContentObject => new AgendaPageObjectSelection(key),
            ErrorPageObject => new ErrorObjectSelection(key),
            _ => throw new NotSupportedException(),
        };
    }
}
