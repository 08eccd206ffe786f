/*
 * Text-domain, unfilled annotation that tags a date axis label node with its granularity, along
 * with a required producer and data pointer. GanttDateAxisRenderer looks among descendants for
 * this annotation with a given granularity, to find the text node whose font size sets that axis
 * row's height.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class DateAxisLabelGranularityAnnotation : ISyntaxNodeAnnotation, IDataContainer
	{
		public DateAxisLabelGranularityAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer, DateAxisLabelGranularity granularity)
		{
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
			Granularity = granularity;
		}

		public IDataPointer DataPointer { get; }

		public FilterDomain Domain => FilterDomain.Text;

		public DateAxisLabelGranularity Granularity { get; }

		public bool IsFilled => false;
		public ISyntaxNodeProducer Producer { get; }
	}
}
