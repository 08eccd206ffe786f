/*
 * Annotates a plot series node by its series key, producer and data pointer, in the graphics
 * domain; unlike the other series annotations here it is not sealed and declares only
 * IPlotSeriesAnnotation.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public class FullSeriesAnnotation : IPlotSeriesAnnotation
	{
		public FullSeriesAnnotation(SeriesKey key, ISyntaxNodeProducer producer, IDataPointer dataPointer)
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
