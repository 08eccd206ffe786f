using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// A selector that accepts nodes based on whether their agenda page object is a chapter or table of contents.
/// This is a similar construct much like <see cref="AgendaChapterStateSelector"/> with the exception of being based on the source object instead of the annotation.
/// </summary>
public sealed class AgendaPageObjectTypeSelector(Boolean isTableOfContent) : ISyntaxNodeSelector
{
	/// <summary>
	/// A selector that accepts nodes for chapter pages.
	/// </summary>
	public static AgendaPageObjectTypeSelector Chapter = new(false);

	/// <summary>
	/// A selector that accepts nodes for table of contents pages.
	/// </summary>
	public static AgendaPageObjectTypeSelector TableOfContent = new(true);

	/// <inheritdoc />
	public Boolean Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
	{
		// The closest page object annotation on the path decides, not the current node, so
		// descendants of a page match as well.
		IAgendaPageObject? agendaPageObject = path.GetClosest<AgendaPageObjectAnnotation>()?.Annotation.Source;

		// Nodes without a page object, or with another kind of source, match neither variant.
		return agendaPageObject switch
		{
			AgendaChapterObject _ => !isTableOfContent,
			AgendaTableOfContentObject _ => isTableOfContent,
			_ => false
		};
	}
}
