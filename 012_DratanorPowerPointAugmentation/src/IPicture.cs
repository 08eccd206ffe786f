namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// A picture, with its border line and rotation.
    /// </summary>
    public interface IPicture : IObject, IFeatureLine, IFeatureRotation
    {
    }
}
