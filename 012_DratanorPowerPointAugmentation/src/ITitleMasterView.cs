/*
 * Marker interface over IView with no members of its own.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface ITitleMasterView : IView
    {
    }
}
