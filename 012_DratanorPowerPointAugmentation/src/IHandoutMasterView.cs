/*
 * Marker interface over IView with no members; callers distinguish views by type.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IHandoutMasterView : IView
    {
    }
}
