using System;

namespace Dratanor.UI.WindowOverlay
{
    public sealed class OverlayWindowFactory : IOverlayWindowFactory
    {
        public IOverlay Create(IntPtr applicationWindowHandle, IntPtr workspaceHandle)
        {
            return new OverlayWindow(applicationWindowHandle, workspaceHandle);
        }
    }
}
