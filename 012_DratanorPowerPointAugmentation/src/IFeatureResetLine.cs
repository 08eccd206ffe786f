/*
 * Declares a parameterless Reset for line objects; ILine takes on this feature.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IFeatureResetLine
    {
        void Reset();
    }
}
