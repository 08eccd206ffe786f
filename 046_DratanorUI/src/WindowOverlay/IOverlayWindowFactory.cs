using System;

namespace Dratanor.UI.WindowOverlay
{
    /// <summary>
    /// Creates the overlay of one document window: owned by the application window and kept over
    /// the area of the workspace window.
    /// </summary>
    public interface IOverlayWindowFactory
    {
        IOverlay Create(IntPtr applicationWindowHandle, IntPtr workspaceHandle);
    }
}
