/*
 * Annotates a syntax node as an agenda column; it counts as filled only when its selection scope
 * is anything other than None.
 */
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed record AgendaColumnAnnotation(
	ISyntaxNodeProducer Producer,
	AgendaStructureColumnKey ColumnKey,
	SelectionScope SelectionScope) : ISyntaxNodeAnnotation, ISelectionScopeHost
{
	public FilterDomain Domain => FilterDomain.Text;

	public bool IsFilled => SelectionScope != SelectionScope.None;
}
