using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Dratanor.Oak.UI.Services
{
    /// <summary>
    /// Composed de data associated with a <see cref="System.Windows.Input.MouseEventArgs"/>.
    /// </summary>
    public struct MouseEvent
    {
        #region Constructors

        /// <summary>
        /// Plain value holder; neither the handle nor the point is validated, so a zero handle or
        /// any coordinate is stored as given.
        /// </summary>
        public MouseEvent(IntPtr hwnd, Point location)
        {
            Hwnd = hwnd;
            Location = location;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// <see cref="IntPtr"/> handle for the parent window.
        /// </summary>
        public IntPtr Hwnd { get; }
        /// <summary>
        /// Screen space for a <see cref="Point"/>.
        /// </summary>
        public Point Location { get; }

        #endregion Properties
    }
}
