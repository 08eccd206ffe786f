/*
 * Immutable record that tags a syntax node as a Gantt bracket spanning Start to End, with its key,
 * position and label; it sits in the Graphics domain and is unfilled.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed record GanttBracketAnnotation(
	ISyntaxNodeProducer Producer,
	GanttBracketKey BracketKey,
	DateTime Start,
	DateTime End,
	IGanttBracketPosition Position,
	Text LabelData) : ISyntaxNodeAnnotation
{
	public FilterDomain Domain => FilterDomain.Graphics;
	public bool IsFilled => false;
}
