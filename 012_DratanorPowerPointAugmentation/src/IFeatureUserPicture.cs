/*
 * Declares setting a background image from a file path given as a string.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IFeatureUserPicture
    {
        void SetBackgroundImage(string imagePath);
    }
}
