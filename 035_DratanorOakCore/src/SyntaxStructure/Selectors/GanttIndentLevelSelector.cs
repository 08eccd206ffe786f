/*
 * Accepts any node inside a Gantt activity whose indentation equals the configured level. It looks
 * up the nearest enclosing activity annotation, so nested nodes match as well as the activity
 * node.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class GanttIndentLevelSelector : ISyntaxNodeSelector
{
    public GanttIndentLevelSelector(int indentLevel)
    {
        IndentLevel = indentLevel;
    }

    public int IndentLevel { get; }

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver
    )
    {
        var activityAnnotation = path.GetClosestAnnotationOfType<GanttActivityAnnotation>();

        if (activityAnnotation == null)
            return false;

        return activityAnnotation.Indentation == IndentLevel;
    }
}
