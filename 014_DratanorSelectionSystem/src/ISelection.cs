/*
 * Base selection contract; IsSame compares this selection with another ISelection.
 */
namespace Dratanor.SelectionSystem
{
    public interface ISelection
    {
        bool IsSame(ISelection selectionContainer);
    }
}
