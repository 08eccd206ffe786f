/*
 * Declares a parameterless Reset. A type that also implements IFeatureResetLine shares one Reset
 * method unless it implements them explicitly.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IFeatureResetShape
    {
        void Reset();
    }
}
