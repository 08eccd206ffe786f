/*
 * A picker color: a Color value, tooltip text and an IColorPointer.
 */
using System.Windows.Media;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.UI.Controls
{
    public interface IColorPickerColor
    {
        Color Color { get; }
        string ToolTip { get; }
        IColorPointer Pointer { get; }
    }
}
