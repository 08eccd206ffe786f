/*
 * Annotates a syntax node as an agenda chapter with its key, chapter index and active flag; it
 * belongs to the canvas filter domain and is always filled.
 */
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed record AgendaChapterAnnotation(
	ISyntaxNodeProducer Producer,
	AgendaStructureChapterKey AgendaChapterKey,
	ChapterIndex ChapterIndex,
	bool IsActive) : ISyntaxNodeAnnotation
{
	public FilterDomain Domain => FilterDomain.Canvas;

	public bool IsFilled => true;
}
