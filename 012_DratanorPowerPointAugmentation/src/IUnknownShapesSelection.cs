/*
 * Empty marker interface over ISelection, told apart from others by type.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IUnknownShapesSelection : ISelection
    {
    }
}
