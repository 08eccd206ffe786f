/*
 * Declares a single operation that navigates to a slide given its integer index.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IFeatureGotoSlide
    {
        void GotoSlide(int index);
    }
}
