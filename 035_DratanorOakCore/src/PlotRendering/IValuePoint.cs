/*
 * A point located by a category index and a series index.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public interface IValuePoint
{
    int CategoryIndex { get; }

    int SeriesIndex { get; }
}
