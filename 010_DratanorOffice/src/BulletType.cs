namespace Dratanor.Office
{
    /// <summary>
    /// The kind of bullet of a paragraph, numbered as the host numbers them.
    /// </summary>
    public enum BulletType
    {
        None = 0,
        msoBulletUnnumbered = 1
    }
}
