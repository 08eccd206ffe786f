/*
 * Record that marks a node as Gantt bracket shade; it carries only its producer, is in the
 * Graphics domain and is unfilled.
 */
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed record GanttBracketShadeAnnotation(
	ISyntaxNodeProducer Producer) : ISyntaxNodeAnnotation
{
	public FilterDomain Domain => FilterDomain.Graphics;
	public bool IsFilled => false;
}
