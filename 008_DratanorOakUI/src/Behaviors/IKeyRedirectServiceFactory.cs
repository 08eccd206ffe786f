/*
 * Creates a key redirect service for a WPF element and a native window handle.
 */
using System;
using System.Windows;

namespace Dratanor.Oak.UI.Behaviors
{
    public interface IKeyRedirectServiceFactory
    {
        IKeyRedirectService Create(UIElement element, IntPtr targetHandle);
    }
}
