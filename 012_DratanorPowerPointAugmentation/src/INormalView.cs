/*
 * Empty marker interface deriving from IView; its type alone identifies it.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface INormalView : IView
    {
    }
}
