/*
 * Marker interface over IPane; it adds no members, only a distinct type.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IHandoutMasterPane : IPane
    {
    }
}
