/*
 * Immutable record marking one plotted series in graphics output by series key, producer and data
 * pointer; equality compares these three values.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed record PlotSeriesAnnotation(
    SeriesKey Key,
    ISyntaxNodeProducer Producer,
    IDataPointer DataPointer) :
        ISyntaxNodeAnnotation,
            IPlotSeriesAnnotation,
            IDataContainer
{
    public FilterDomain Domain => FilterDomain.Graphics;

    public bool IsFilled => false;
}
