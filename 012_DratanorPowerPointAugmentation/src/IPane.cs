namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// A pane of a document window.
    /// </summary>
    public interface IPane
    {
    }
}
