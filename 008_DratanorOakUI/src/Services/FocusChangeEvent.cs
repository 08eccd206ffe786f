using System;
using System.Windows;

namespace Dratanor.Oak.UI.Services
{
    /// <summary>
    /// A change of keyboard focus: the window that has it, the element inside it (null outside
    /// WPF windows) and whether that window is the add-in's overlay.
    /// </summary>
    public sealed class FocusChangeEvent
    {
        public FocusChangeEvent(IFocusedWindow focusedWindow, DependencyObject focusedElement, bool overlayHasFocus)
        {
            FocusedWindow = focusedWindow ?? throw new ArgumentNullException(nameof(focusedWindow));
            FocusedElement = focusedElement;
            OverlayHasFocus = overlayHasFocus;
        }

        public DependencyObject FocusedElement { get; }

        public IFocusedWindow FocusedWindow { get; }

        public bool OverlayHasFocus { get; }
    }
}
