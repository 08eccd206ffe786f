/*
 * Lets a shape container reach the ISlideParent that sits above it.
 */
namespace Dratanor.PowerPoint
{
    public interface IShapeParent
    {
        ISlideParent Parent { get; }
    }
}
