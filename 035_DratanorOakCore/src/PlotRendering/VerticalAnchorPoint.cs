/*
 * Vertical anchor choices for placing an item: top, middle or bottom.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public enum VerticalAnchorPoint
{
    Top,

    Middle,

    Bottom,
}
