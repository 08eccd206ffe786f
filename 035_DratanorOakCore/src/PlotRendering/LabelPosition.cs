/*
 * Label placement choices: above, below, left, right or center.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public enum LabelPosition
{
    Above,

    Below,

    Left,

    Right,

    Center,
}
