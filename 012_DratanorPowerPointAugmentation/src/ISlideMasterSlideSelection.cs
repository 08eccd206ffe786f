/*
 * Marker interface over ISelection; it adds no members of its own.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISlideMasterSlideSelection : ISelection
    {
    }
}
