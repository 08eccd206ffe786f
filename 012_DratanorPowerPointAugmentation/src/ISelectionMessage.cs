namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// A note that comes with a selection read from the host, such as the last slide having been
    /// deleted.
    /// </summary>
    public interface ISelectionMessage
    {
    }
}
