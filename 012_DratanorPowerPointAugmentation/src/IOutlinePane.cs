/*
 * Empty marker interface deriving from IPane, used only as a type tag.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IOutlinePane : IPane
    {
    }
}
