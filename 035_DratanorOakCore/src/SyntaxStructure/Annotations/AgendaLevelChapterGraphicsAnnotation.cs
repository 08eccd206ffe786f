/*
 * Tags a node as agenda level chapter graphics, in the graphics domain and always filled.
 */
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed record AgendaLevelChapterGraphicsAnnotation(
	ISyntaxNodeProducer Producer) : ISyntaxNodeAnnotation
{
	public FilterDomain Domain => FilterDomain.Graphics;

	public bool IsFilled => true;
}
