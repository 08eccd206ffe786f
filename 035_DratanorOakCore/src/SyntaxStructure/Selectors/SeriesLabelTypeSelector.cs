/*
 * Accepts a node whose own annotation is a series label annotation of the type given at
 * construction, compared with ==. Any other annotation, or none, is rejected.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class SeriesLabelTypeSelector : ISyntaxNodeSelector
{
    private readonly SeriesLabelType _type;

    public SeriesLabelTypeSelector(SeriesLabelType type)
    {
        _type = type;
    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        var annotation = path.Current.Annotation as SeriesLabelAnnotation;

        return (annotation != null) && (annotation.Type == _type);
    }
}
