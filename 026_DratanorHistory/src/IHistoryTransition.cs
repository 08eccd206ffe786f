/*
 * A reversible change: Progress applies it and Regress is called to reverse it.
 */
namespace Dratanor.History;

public interface IHistoryTransition
{
    void Progress();
    void Regress();
}
