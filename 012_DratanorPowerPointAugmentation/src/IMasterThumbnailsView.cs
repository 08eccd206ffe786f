/*
 * Empty marker interface over IView, identifying this view kind by type.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IMasterThumbnailsView : IView
    {
    }
}
