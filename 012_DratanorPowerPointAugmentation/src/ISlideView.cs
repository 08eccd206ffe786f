/*
 * Marker interface over IView; it adds nothing beyond a distinct type.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISlideView : IView
    {
    }
}
