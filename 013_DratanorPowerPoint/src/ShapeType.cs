namespace Dratanor.PowerPoint
{
    /// <summary>
    /// The kind of a shape, numbered as the host numbers them.
    /// </summary>
    public enum ShapeType
    {
        Group = 6
    }
}
