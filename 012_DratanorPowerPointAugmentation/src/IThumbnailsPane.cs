/*
 * Empty marker interface over IPane, identifying this pane kind by type.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IThumbnailsPane : IPane
    {
    }
}
