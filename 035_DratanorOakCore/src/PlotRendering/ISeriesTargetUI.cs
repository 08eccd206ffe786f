/*
 * A UI interaction target identified by its series index.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public interface ISeriesTargetUI : IInteractionTargetUI
{
    int SeriesIndex { get; }
}
