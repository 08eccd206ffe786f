/*
 * Annotates a syntax node as a Gantt milestone at a single DateTime, holding its key, position and
 * label, and exposes the label as data through IDataContainer.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class GanttMilestoneAnnotation : ISyntaxNodeAnnotation, IDataContainer
{
	public GanttMilestoneAnnotation(ISyntaxNodeProducer producer, GanttMilestoneKey milestoneKey, DateTime dateTime, IGanttMilestonePosition position, Text labelData)
	{
		// Only the producer is null-checked; the key, position and label are stored as given.
		Producer = producer ?? throw new ArgumentNullException(nameof(producer));
		MilestoneKey = milestoneKey;
		DateTime = dateTime;
		Position = position;
		LabelData = labelData;
	}

	/// <summary>
	/// Each read builds a new ConcreteDataPointer over LabelData, so callers never share one
	/// pointer instance.
	/// </summary>
	public IDataPointer DataPointer => new ConcreteDataPointer(LabelData);

	public DateTime DateTime { get; }
	public FilterDomain Domain => FilterDomain.Graphics;
	public bool IsFilled => false;
	public Text LabelData { get; }
	public GanttMilestoneKey MilestoneKey { get; }
	public IGanttMilestonePosition Position { get; }
	public ISyntaxNodeProducer Producer { get; }
}
