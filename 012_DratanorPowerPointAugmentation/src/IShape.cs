namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// An auto shape: its geometry, fill, line, effects and text.
    /// </summary>
    public interface IShape : IObject, IFeatureEffect, IFeatureFill, IFeatureLine, IFeatureRotation, IFeatureShapeDefinition,
        IFeatureShapeStyle, IFeatureTextFrame, IDefaultProperties, IFeatureUserPicture, IFeatureResetShape
    {
    }
}
