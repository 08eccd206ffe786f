namespace Dratanor.PowerPoint
{
    /// <summary>
    /// The dash pattern of a line, numbered as the host numbers them.
    /// </summary>
    public enum DashStyle
    {
        Solid = 1
    }
}
