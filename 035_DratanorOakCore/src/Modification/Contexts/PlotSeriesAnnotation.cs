/*
 * Annotates a series inside a graphics plot node by its series key, producer and data pointer; the
 * producer and pointer are required, while the key is stored as given.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class PlotSeriesAnnotation : ISyntaxNodeAnnotation, IPlotSeriesAnnotation
	{
		public PlotSeriesAnnotation(SeriesKey key, ISyntaxNodeProducer producer, IDataPointer dataPointer)
		{
			Key = key;
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
		}

		public IDataPointer DataPointer { get; }
		public FilterDomain Domain => FilterDomain.Graphics;
		public bool IsFilled { get; }
		public SeriesKey Key { get; }
		public ISyntaxNodeProducer Producer { get; }
	}
}
