namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// A text box: a shape made for its text.
    /// </summary>
    public interface ITextBox : IObject, IFeatureFill, IFeatureLine, IFeatureRotation, IFeatureShapeDefinition, IFeatureTextFrame,
        IFeatureUserPicture
    {
    }
}
