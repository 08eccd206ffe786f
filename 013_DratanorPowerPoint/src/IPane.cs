namespace Dratanor.PowerPoint
{
    /// <summary>
    /// One pane of a document window. Activate makes it the active pane.
    /// </summary>
    public interface IPane
    {
        /// <summary>
        /// The type of view that displays in the specified pane.
        /// </summary>
        ViewType ViewType { get; }

        void Activate();
    }
}
