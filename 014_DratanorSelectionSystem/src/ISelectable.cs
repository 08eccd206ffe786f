/*
 * Lets an object expose the ISelection that stands for it.
 */
namespace Dratanor.SelectionSystem
{
    public interface ISelectable
    {
        ISelection SelectionDefinition { get; }
    }
}
