/*
 * Four selection modes; Direct is declared first, so it is the default value.
 */
namespace Dratanor.Oak.Core.Processes.Selection;

public enum SelectionMode
{
    Direct,
    Cycle,
    Range,
    Union
}
