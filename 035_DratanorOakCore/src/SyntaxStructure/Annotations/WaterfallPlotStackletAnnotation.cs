/*
 * Immutable waterfall annotation for a stacklet. It carries the same key, producer and data
 * pointer as a series annotation, plus the glue and force-to-base flags. It reports the Graphics
 * domain.
 */
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using System;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations
{
	public sealed class WaterfallPlotStackletAnnotation : ISyntaxNodeAnnotation, IWaterfallPlotSeriesAnnotation
	{
		public WaterfallPlotStackletAnnotation(SeriesKey key, ISyntaxNodeProducer producer, IDataPointer dataPointer, Boolean hasGlue, Boolean hasForceToBase)
		{
			// Every argument is stored as given, without null checks.
			Key = key;
			Producer = producer;
			DataPointer = dataPointer;
			HasGlue = hasGlue;
			HasForceToBase = hasForceToBase;
		}

		#region IPlotSeriesAnnotation

		public SeriesKey Key { get; }

		public ISyntaxNodeProducer Producer { get; }

		public IDataPointer DataPointer { get; }

		public FilterDomain Domain => FilterDomain.Graphics;

		public Boolean IsFilled { get; }

		#endregion IPlotSeriesAnnotation

		public Boolean HasGlue { get; }

		public Boolean HasForceToBase { get; }
	}
}
