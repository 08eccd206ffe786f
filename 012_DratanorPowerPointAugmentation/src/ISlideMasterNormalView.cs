/*
 * Marker interface over IView with no members, identified by type.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISlideMasterNormalView : IView
    {
    }
}
