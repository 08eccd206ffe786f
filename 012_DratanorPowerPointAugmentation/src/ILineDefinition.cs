namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// The kind of a line: straight, or an elbow or curved connector.
    /// </summary>
    public interface ILineDefinition
    {
    }
}
