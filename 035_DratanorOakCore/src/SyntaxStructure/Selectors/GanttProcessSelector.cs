/*
 * Holds two key-matching selectors. One accepts a node whose own annotation is a Gantt bar
 * annotation with the given bar key. The other accepts a node whose own annotation is a Gantt
 * process annotation with the given process key. Neither looks at ancestors.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class GanttBarSelector : ISyntaxNodeSelector
{
    private readonly GanttBarKey _key;

    public GanttBarSelector(GanttBarKey key)
    {
        _key = key;
    }

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver
    )
    {
        var annotation = path.Current.Annotation as GanttBarAnnotation;

        // Keys are compared with the key type's == operator; any other annotation type gives
        // false.
        return (annotation is not null) && (annotation.Key == _key);
    }
}

public sealed class GanttProcessSelector : ISyntaxNodeSelector
{
    private readonly GanttProcessKey _key;

    public GanttProcessSelector(GanttProcessKey key)
    {
        _key = key;
    }

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver
    )
    {
        var annotation = path.Current.Annotation as GanttProcessAnnotation;

        return (annotation is not null) && (annotation.Key == _key);
    }
}
