using System;
using System.Windows;

namespace Dratanor.UI.WindowOverlay
{
    /// <summary>
    /// A transparent window laid over another program's window, showing <see cref="RootElement"/>;
    /// the windows it owns stay above it.
    /// </summary>
    public interface IOverlay
    {
        IntPtr Handle { get; }

        UIElement RootElement { get; set; }

        void SetAsOwner(Window window);
    }
}
