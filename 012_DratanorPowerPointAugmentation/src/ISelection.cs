/*
 * Base selection contract that reports whether a given object is selected.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISelection
    {
        bool IsSelected(IObject shape);
    }
}
