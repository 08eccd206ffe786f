/*
 * Marker interface over IPane; it adds nothing beyond its distinct type.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IMasterThumbnailsPane : IPane
    {
    }
}
