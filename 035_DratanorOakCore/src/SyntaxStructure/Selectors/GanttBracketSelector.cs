/*
 * Accepts a node whose own annotation is a Gantt bracket annotation with a key equal to the one
 * given at construction. Ancestors are not searched.
 */
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class GanttBracketSelector : ISyntaxNodeSelector
{
    public GanttBracketSelector(GanttBracketKey bracketKey)
    {
        BracketKey = bracketKey;
    }

    public GanttBracketKey BracketKey { get; }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        var annotation = path.Current.Annotation as GanttBracketAnnotation;

        // Any other annotation type, or no match on the key, gives false.
        return (annotation != null) && (annotation.BracketKey == BracketKey);
    }
}
