/*
 * Annotates a text-domain label attached to a Gantt milestone, holding the producer, the pointer
 * to the labelled data and the label placement; IsFilled is always false.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class GanttMilestoneLabelAnnotation : ISyntaxNodeAnnotation, IDataContainer, ILabelAnnotation
	{
		public GanttMilestoneLabelAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer, ILabelPlacement labelPlacement)
		{
			// No argument is checked, so any of the three may be stored as null.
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
