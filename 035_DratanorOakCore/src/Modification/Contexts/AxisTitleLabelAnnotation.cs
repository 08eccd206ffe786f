/*
 * Annotation for an axis title label holding a producer, a data pointer and a label placement. It
 * sits in the Text filter domain and is never filled.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class AxisTitleLabelAnnotation : ISyntaxNodeAnnotation, IDataContainer, ILabelAnnotation
	{
		public AxisTitleLabelAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer, ILabelPlacement labelPlacement)
		{
			// Unlike the other label annotations, nothing here is null-checked, so any of the
			// three values may be stored as null.
			Producer = producer;
			DataPointer = dataPointer;
			LabelPlacement = labelPlacement;
		}

		public IDataPointer DataPointer { get; }

		public FilterDomain Domain => FilterDomain.Text;

		public bool IsFilled => false;
		public ILabelPlacement LabelPlacement { get; }
		public ISyntaxNodeProducer Producer { get; }
	}
}
