using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// A selector that accepts nodes based on their agenda chapter level.
/// </summary>
/// <param name="chapterLevel">The chapter level to match.</param>
public sealed class AgendaChapterLevelSelector(ChapterLevel chapterLevel) : ISyntaxNodeSelector
{
	/// <inheritdoc />
	public Boolean Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver) =>
		path.Current.Annotation is AgendaChapterAnnotation agendaChapterAnnotation && agendaChapterAnnotation.ChapterIndex.Level == chapterLevel;
}
