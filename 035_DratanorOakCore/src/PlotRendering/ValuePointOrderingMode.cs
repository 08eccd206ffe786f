/*
 * Orders value points by category, by X position or by Y position.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public enum ValuePointOrderingMode
{
    Category,

    PositionX,

    PositionY,
}
