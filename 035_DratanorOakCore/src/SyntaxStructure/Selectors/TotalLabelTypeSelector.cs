/*
 * Matches total label nodes whose type equals the one given at construction, which the Type
 * property also exposes.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using SyntaxStructure.Annotations;

public sealed class TotalLabelTypeSelector : ISyntaxNodeSelector
{
    public TotalLabelTypeSelector(TotalLabelType type)
    {
        Type = type;
    }

    public TotalLabelType Type { get; }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver) => path.Current.Annotation is TotalLabelSyntaxAnnotation annotation && annotation.Type == Type;
}
