/*
 * Label annotation carrying a producer, a data pointer and a label placement, each rejected with
 * ArgumentNullException when null. It is always filled and sits in the Graphics filter domain,
 * whereas the axis title and category label annotations are Text-domain and unfilled.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class AuxiliaryLabelAnnotation : ISyntaxNodeAnnotation, IDataContainer, ILabelAnnotation
	{
		public AuxiliaryLabelAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer, ILabelPlacement labelPlacement)
		{
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
			LabelPlacement = labelPlacement ?? throw new ArgumentNullException(nameof(labelPlacement));
		}

		public IDataPointer DataPointer { get; }

		public FilterDomain Domain => FilterDomain.Graphics;

		public bool IsFilled => true;
		public ILabelPlacement LabelPlacement { get; }
		public ISyntaxNodeProducer Producer { get; }
	}
}
