/*
 * Choices for a line's end cap: none, an arrow at the tip, or an arrow lined up with a square cap.
 */
namespace Dratanor.Oak.Core.PlotRendering.Modules;

public enum CapStyle
{
    None,

    ArrowAtTip,

    ArrowLinesUpWithSquareCap,
}
