/*
 * Flag bits for resize handle sides, where each corner is the union of its two sides. For example,
 * TopLeft is 8|1, which is 9, and HasFlag(Top) is true for both TopLeft and TopRight.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Dratanor.Oak.UI.Controls
{
    [Flags]
    public enum ResizeHandlePlacement
    {
        None = 0,
        Top = 1,
        Right = 2,
        Bottom = 4,
        Left = 8,
        TopLeft = Left|Top,
        TopRight = Right|Top,
        BottomRight = Right | Bottom,
        BottomLeft = Left | Bottom,
    }
}
