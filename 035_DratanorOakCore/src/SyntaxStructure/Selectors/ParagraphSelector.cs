/*
 * Matches a node only when its own annotation is a text paragraph. Nodes nested inside a paragraph
 * are not matched.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class ParagraphSelector : ISyntaxNodeSelector
{
	public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
	{
		var annotation = path.Current.Annotation;

		return annotation is TextParagraphAnnotation;
	}
}
