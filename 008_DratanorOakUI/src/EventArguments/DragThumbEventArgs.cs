using System;
using System.Windows;

namespace Dratanor.Oak.UI.EventArguments
{
    /// <summary>
    /// How far a drag thumb has moved since the drag began, and where the pointer is now.
    /// </summary>
    public sealed class DragThumbEventArgs : EventArgs
    {
        public DragThumbEventArgs(double horizontalDelta, double verticalDelta, Point position)
        {
            HorizontalDelta = horizontalDelta;
            VerticalDelta = verticalDelta;
            Position = position;
        }

        public double HorizontalDelta { get; }

        public double VerticalDelta { get; }

        public Point Position { get; }
    }
}
