/*
 * Legend position: to the right of the page, below it, or left to the legend itself.
 */
namespace Dratanor.Oak.Core.Plotting;

public enum ChartLegendPosition
{
    OnPageRight,

    OnPageBelow,

    DeferToLegend
}
