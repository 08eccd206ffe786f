/*
 * Bundles an agenda page object with its design and structure result; the page object itself
 * serves as the producer, and no filter domain applies.
 */
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed record AgendaPageObjectAnnotation(
	IAgendaPageObject Source,
	IAgendaDesign Design,
	IAgendaStructureResult Structure) : ISyntaxNodeAnnotation
{
	public ISyntaxNodeProducer Producer => Source;

	public FilterDomain Domain => FilterDomain.None;

	public bool IsFilled => false;
}
