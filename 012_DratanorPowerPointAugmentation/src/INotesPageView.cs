/*
 * Marker interface over IView with no members, used as a type tag.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface INotesPageView : IView
    {
    }
}
