/*
 * Marker interface over IPane that declares no members of its own.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface INotesMasterPane : IPane
    {
    }
}
