/*
 * Ties an agenda label node to a data pointer and a column target in the text domain; it never
 * reports itself as filled.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed record AgendaLabelSyntaxAnnotation(
	ISyntaxNodeProducer Producer,
	IDataPointer DataPointer,
	AgendaStructureColumnTarget Target) : ISyntaxNodeAnnotation, IDataContainer
{
	public FilterDomain Domain => FilterDomain.Text;

	public bool IsFilled => false;
}
