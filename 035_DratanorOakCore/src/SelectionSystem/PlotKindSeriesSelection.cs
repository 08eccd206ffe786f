/*
 * A series selection that holds a plot kind and no series keys.
 */
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SelectionSystem;

public class PlotKindSeriesSelection(PlotKind plotKind) : ISeriesSelection
{
    public PlotKind PlotKind { get; } = plotKind;
}
