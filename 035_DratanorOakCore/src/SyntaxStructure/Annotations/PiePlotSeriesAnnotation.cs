/*
 * Marks one pie series in graphics output, keyed by series and tied to its data; producer and data
 * pointer must be non-null, and the exploded flag is stored as given.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class PiePlotSeriesAnnotation(
    SeriesKey key,
    ISyntaxNodeProducer producer,
    IDataPointer dataPointer,
    bool exploded) :
        ISyntaxNodeAnnotation,
            IDataContainer,
            IPlotSeriesAnnotation
{
    /// <inheritdoc/>
    public SeriesKey Key { get; } = key;

    /// <inheritdoc/>
    public ISyntaxNodeProducer Producer { get; } = producer ?? throw new ArgumentNullException(nameof(producer));

    /// <inheritdoc/>
    public FilterDomain Domain => FilterDomain.Graphics;

    /// <inheritdoc/>
    public IDataPointer DataPointer { get; } = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));

    public bool IsFilled { get; } = false;

    /// <summary>
    /// Set once from the constructor argument and never changed afterwards.
    /// </summary>
    public bool Exploded { get; } = exploded;
}
