/*
 * Annotates a syntax node as a Gantt process running from Start to End under a process key, and
 * exposes its label text as data.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class GanttProcessAnnotation : ISyntaxNodeAnnotation, IDataContainer
{
	public GanttProcessAnnotation(ISyntaxNodeProducer producer, GanttProcessKey key, DateTime start, DateTime end, Text labelData)
	{
		Producer = producer;
		Key = key;
		Start = start;
		End = end;
		LabelData = labelData;
	}

	/// <summary>
	/// Each read wraps LabelData in a new ConcreteDataPointer; no constructor argument is
	/// null-checked.
	/// </summary>
	public IDataPointer DataPointer => new ConcreteDataPointer(LabelData);

	public FilterDomain Domain => FilterDomain.Graphics;
	public DateTime End { get; }
	public bool IsFilled => false;
	public GanttProcessKey Key { get; }
	public Text LabelData { get; }
	public ISyntaxNodeProducer Producer { get; }
	public DateTime Start { get; }
}
