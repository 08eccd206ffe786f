/*
 * Matches every total label node regardless of its type; other annotations are rejected.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using SyntaxStructure.Annotations;

public sealed class TotalLabelSelector : ISyntaxNodeSelector
{
    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver) => path.Current.Annotation is TotalLabelSyntaxAnnotation;
}
