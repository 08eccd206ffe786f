namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// The preset geometry of a shape with its adjustment settings.
    /// </summary>
    public interface IShapeDefinition
    {
    }
}
