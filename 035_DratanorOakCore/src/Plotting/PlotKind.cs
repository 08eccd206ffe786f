/*
 * The plot types, with explicit values 0 through 18, so each kind keeps a fixed number no matter
 * where it is declared. For example, Radar stays 18 and Pie stays 13.
 */
namespace Dratanor.Oak.Core.Plotting;

public enum PlotKind
{
    Bar = 0,

    StackedColumn = 1,

    Stacked100Column = 2,

    Stacked100Bar = 3,

    Stacked100AreaPlot = 4,

    LinePlot = 5,

    FunnelPlot = 6,

    AreaPlot = 7,

    Waterfall = 8,

    ClusteredColumn = 9,

    ClusteredBar = 10,

    Mekko = 11,

    Mekko100 = 12,

    Pie = 13,

    Scatter = 14,

    Gantt = 15,

    Dumbbell = 16,

    WaterfallFlex = 17,

    Radar = 18,
}
