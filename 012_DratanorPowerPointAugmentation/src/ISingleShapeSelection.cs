/*
 * A selection of one shape that, through ISingleSlideSelection, also exposes the slide it sits on.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISingleShapeSelection : ISingleSlideSelection, ISelection
    {
        IObject Shape { get; }
    }
}
