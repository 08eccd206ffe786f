/*
 * Immutable annotation for one waterfall series. It links the series key to the node producer and
 * data pointer behind that series and records whether the series sits above the sum line. Its
 * domain is fixed to Graphics.
 */
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using System;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations
{
	public sealed class WaterfallPlotSeriesAnnotation : ISyntaxNodeAnnotation, IWaterfallPlotSeriesAnnotation
	{
		public WaterfallPlotSeriesAnnotation(SeriesKey key, ISyntaxNodeProducer producer, IDataPointer dataPointer, Boolean aboveSumLine)
		{
			Key = key;
			// A null producer or data pointer throws ArgumentNullException; the key and flag are
			// stored as given.
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
			AboveSumLine = aboveSumLine;
		}

		#region IWaterfallPlotSeriesAnnotation

		public Boolean AboveSumLine { get; }

		#endregion IWaterfallPlotSeriesAnnotation

		#region IPlotSeriesAnnotation

		public SeriesKey Key { get; }

		public ISyntaxNodeProducer Producer { get; }

		public IDataPointer DataPointer { get; }

		public FilterDomain Domain => FilterDomain.Graphics;

		public Boolean IsFilled { get; }

		#endregion IPlotSeriesAnnotation
	}
}
