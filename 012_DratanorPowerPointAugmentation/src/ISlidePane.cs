/*
 * Empty marker interface deriving from IPane; callers match on its type.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISlidePane : IPane
    {
    }
}
