using Dratanor.Office;

namespace Dratanor.PowerPoint
{
    /// <summary>
    /// Contract for one document window of the presentation program. Its members expose the
    /// window's active state, panes, selection, split positions and view. All of these are read
    /// only, so callers change the view through the panes and view objects rather than through the
    /// window itself.
    /// </summary>
    public interface IDocumentWindow
    {
        /// <summary>
        /// Specifies whether the specified document window is the active or
        /// visible window.
        /// </summary>
        bool Active { get; }

        /// <summary>
        /// The active pane.
        /// </summary>
        IPane ActivePane { get; }

        /// <summary>
        /// The handle of the Windows window associated with the specified document window.
        /// </summary>
        int HWND { get; }

        /// <summary>
        /// A collection of all the panes in the document window.
        /// </summary>
        IPaneCollection Panes { get; }

        /// <summary>
        /// The presentation in the specified window.
        /// </summary>
        IPresentation Presentation { get; }

        /// <summary>
        /// The active selection in the document window.
        /// </summary>
        ISelection Selection { get; }

        /// <summary>
        /// The vertical location of the split in the document window.
        /// </summary>
        int SplitHorizontal { get; }

        /// <summary>
        /// The horizontal location of the split in the document window.
        /// </summary>
        int SplitVertical { get; }

        /// <summary>
        /// The primary view in the specified document window.
        /// </summary>
        IView View { get; }

        /// <summary>
        /// The type of view displayed in the active pane.
        /// </summary>
        ViewType ViewType { get; }

        /// <summary>
        /// Converts a horizontal distance in points to screen pixels for this window. The result
        /// depends on the window's current zoom and position, so it must be recomputed after either
        /// changes.
        /// </summary>
        float PointsToScreenPixelsX(float point);
        float PointsToScreenPixelsY(float point);
    }
}
