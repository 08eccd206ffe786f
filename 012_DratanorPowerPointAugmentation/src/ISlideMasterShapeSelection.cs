/*
 * Empty marker interface over ISelection, told apart only by its type.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISlideMasterShapeSelection : ISelection
    {
    }
}
