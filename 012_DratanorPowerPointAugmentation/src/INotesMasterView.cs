/*
 * Empty marker interface over IView; callers match on this type only.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface INotesMasterView : IView
    {
    }
}
