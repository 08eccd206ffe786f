/*
 * Annotates a graphics-domain node of a waterfall plot series, keyed by SeriesKey. It holds the
 * producer, the data pointer and whether the node lies above the sum line. The producer and the
 * data pointer are mandatory; Key and AboveSumLine are stored as passed.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class WaterfallPlotSeriesAnnotation :
        ISyntaxNodeAnnotation,
        IDataContainer,
        IPlotSeriesAnnotation
    {
        public WaterfallPlotSeriesAnnotation(SeriesKey key, ISyntaxNodeProducer producer, IDataPointer dataPointer, bool aboveSumLine)
        {
            Key = key;
            Producer = producer ?? throw new ArgumentNullException(nameof(producer));
            DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
            AboveSumLine = aboveSumLine;
        }

        public bool AboveSumLine { get; }
        public IDataPointer DataPointer { get; }
        public FilterDomain Domain => FilterDomain.Graphics;
        /// <summary>
        /// Never set, so it reads false.
        /// </summary>
        public bool IsFilled { get; }
        public SeriesKey Key { get; }
        public ISyntaxNodeProducer Producer { get; }
    }
}
