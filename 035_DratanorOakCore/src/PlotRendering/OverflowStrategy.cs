/*
 * Whether content beyond its bounds is hidden or allowed to overflow.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public enum OverflowStrategy
{
    Hidden,

    Overflow,
}
