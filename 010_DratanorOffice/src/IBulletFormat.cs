namespace Dratanor.Office
{
    /// <summary>
    /// The bullet of a paragraph.
    /// </summary>
    public interface IBulletFormat
    {
        int Character { get; set; }

        IFont Font { get; }

        BulletStyle Style { get; set; }

        BulletType Type { get; set; }

        bool Visible { get; set; }
    }
}
