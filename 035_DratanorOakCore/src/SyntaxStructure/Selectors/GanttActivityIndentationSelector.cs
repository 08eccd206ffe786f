/*
 * Accepts a node only when the node itself, not an ancestor, carries a Gantt activity annotation
 * whose indentation equals the level given to the record.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed record GanttActivityIndentationSelector(int level)
    : ISyntaxNodeSelector
{
    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver
    )
    {
        var annotation = path.Current.Annotation as GanttActivityAnnotation;

        if (annotation == null)
            return false;

        return annotation.Indentation == level;
    }
}
