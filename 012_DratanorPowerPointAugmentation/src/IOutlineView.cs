/*
 * Marker interface over IView declaring nothing beyond what IView provides.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IOutlineView : IView
    {
    }
}
