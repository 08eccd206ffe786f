/*
 * Style for a chart element; the only setting it exposes is a ZOrder for stacking.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public interface IChartElementStyle
{
    int ZOrder { get; }
}
