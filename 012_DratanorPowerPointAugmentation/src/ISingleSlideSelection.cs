/*
 * A selection tied to one slide; shape selections extend it.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISingleSlideSelection : ISelection
    {
        ISlide Slide { get; }
    }
}
