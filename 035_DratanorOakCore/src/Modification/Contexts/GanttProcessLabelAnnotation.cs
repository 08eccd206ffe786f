/*
 * Annotates a text-domain label on a Gantt process, with the producer, the pointer to the labelled
 * data and where the label sits; IsFilled is fixed at false.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class GanttProcessLabelAnnotation : ISyntaxNodeAnnotation, IDataContainer, ILabelAnnotation
	{
		public GanttProcessLabelAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer, ILabelPlacement labelPlacement)
		{
			// The arguments are stored as passed, without null checks.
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
