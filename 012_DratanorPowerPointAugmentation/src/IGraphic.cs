namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// A vector graphic, with its fill.
    /// </summary>
    public interface IGraphic : IObject, IFeatureFill
    {
    }
}
