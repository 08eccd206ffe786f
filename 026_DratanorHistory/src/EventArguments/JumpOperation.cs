/*
 * Tells whether a jump between history steps was an undo or a redo.
 */
namespace Dratanor.History.EventArguments;

public enum JumpOperation
{
    Undo,
    Redo
}
