/*
 * Annotates one pie series node with its series key, producer, data pointer and whether the slice
 * is exploded; it implements both the plot series and the data container interfaces.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class PiePlotSeriesAnnotation : ISyntaxNodeAnnotation, IDataContainer, IPlotSeriesAnnotation
	{
		public PiePlotSeriesAnnotation(SeriesKey key, ISyntaxNodeProducer producer, IDataPointer dataPointer, bool exploded)
		{
			Key = key;
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
			// Exploded is stored as given; IsFilled is never set, so it stays false.
			Exploded = exploded;
		}

		public IDataPointer DataPointer { get; }
		public FilterDomain Domain => FilterDomain.Graphics;
		public bool Exploded { get; }
		public bool IsFilled { get; }
		public SeriesKey Key { get; }
		public ISyntaxNodeProducer Producer { get; }
	}
}
