/*
 * Turns a sub-selection into its chapter selection, so chapter and column selections can be
 * handled alike.
 */
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public static class AgendaSelectionModule
{
    public static IAgendaChapterSelection GetChapterSelection(IAgendaSubSelection selection)
    {
        // A column gives its Chapters property; any other selection, including null, gives null.
        return selection switch
        {
            IAgendaChapterSelection chapter => chapter,
            AgendaColumnSelection column => column.Chapters,
            _ => null
        };
    }
}
