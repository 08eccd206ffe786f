/*
 * Maps a core custom layout to its augmented internal counterpart for slides.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    internal interface ISlideParent
    {
        ICustomLayoutInternal GetAugmentedCustomLayout(PowerPoint.ICustomLayout customLayout);
    }
}
