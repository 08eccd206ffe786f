namespace Dratanor.Office
{
    /// <summary>
    /// The kind of a fill, numbered as the host numbers them.
    /// </summary>
    public enum FillType
    {
        Mixed = -2,
        Solid = 1,
        Pattern = 2
    }
}
