/*
 * Marker interface over ISelection with no members, told apart by type.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface INoneSelection : ISelection
    {
    }
}
