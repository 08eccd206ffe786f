/*
 * Action for an agenda chapter target's active state: none, prune or set.
 */
namespace Dratanor.Oak.Core.Commands.Agenda;

public enum AgendaChapterTargetActiveAction
{
    None,
    Prune,
    Set
}
