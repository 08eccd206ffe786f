/*
 * Annotates a text label on a series, with the producer, the pointer to the labelled value, the
 * placement and a label type that defaults to SeriesLabelType.Default when the caller omits it.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class SeriesLabelAnnotation : ISyntaxNodeAnnotation, IDataContainer, ILabelAnnotation
	{
		public SeriesLabelAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer, ILabelPlacement labelPlacement, SeriesLabelType type = SeriesLabelType.Default)
		{
			// Arguments are stored without null checks.
			Producer = producer;
			DataPointer = dataPointer;
			LabelPlacement = labelPlacement;
			Type = type;
		}

		public IDataPointer DataPointer { get; }
		public FilterDomain Domain => FilterDomain.Text;
		public bool IsFilled => false;
		public ILabelPlacement LabelPlacement { get; }
		public ISyntaxNodeProducer Producer { get; }
		public SeriesLabelType Type { get; }
	}
}
