/*
 * Marker interface over IView; it adds no members, only a type.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IOutlineNormalView : IView
    {
    }
}
