/*
 * Lists the plot types; horizontal and vertical forms and the 100 forms are separate members.
 */
namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Members take implicit values counting from zero, so inserting one mid-list renumbers every later
/// member.
/// </summary>
public enum PlotType
{
    StackedColumn,
    StackedBar,
    ClusteredColumn,
    ClusteredBar,
    Dumbbell,
    DumbbellVertical,
    StackedArea,
    Waterfall,
    LinePlot,
    Stacked100Column,
    Stacked100Area,
    Stacked100Bar,
    StackedAreaVertical,
    WaterfallVertical,
    LinePlotVertical,
    Stacked100AreaVertical,
    StackedColumnWithLine,
    ClusteredColumnWithLine,
    StackedBarWithLine,
    ClusteredBarWithLine,
    Mekko100,
    MekkoStacked,
    Scatter,
    Bubble,
    Pie,
    Donut,
    LinePlotIndexed,
    LinePlotWithConfidence,
    WaterfallFlexHorizontal,
    WaterfallFlexVertical,
    Radar,
    Radar100
}
