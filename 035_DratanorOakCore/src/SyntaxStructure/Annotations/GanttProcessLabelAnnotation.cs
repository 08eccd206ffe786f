/*
 * Text-domain annotation for a Gantt process label: it stores a data pointer and a label placement
 * that the caller has already built, and holds no dates or keys of its own.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class GanttProcessLabelAnnotation : ISyntaxNodeAnnotation, IDataContainer, IStandardLabelAnnotation
{
	public GanttProcessLabelAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer, ILabelPlacement labelPlacement)
	{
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
