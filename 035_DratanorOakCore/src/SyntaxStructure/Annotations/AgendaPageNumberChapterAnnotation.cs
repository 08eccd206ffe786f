/*
 * Tags a node as an agenda page number chapter, in the text domain and never filled.
 */
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed record AgendaPageNumberChapterAnnotation(
	ISyntaxNodeProducer Producer) : ISyntaxNodeAnnotation
{
	public FilterDomain Domain => FilterDomain.Text;

	public bool IsFilled => false;
}
