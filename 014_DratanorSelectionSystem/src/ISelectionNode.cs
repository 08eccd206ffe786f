/*
 * A selection that can create its parent selection through CreateParentSelection.
 */
namespace Dratanor.SelectionSystem
{
    public interface ISelectionNode : ISelection
    {
        ISelectionNode CreateParentSelection();
    }
}
