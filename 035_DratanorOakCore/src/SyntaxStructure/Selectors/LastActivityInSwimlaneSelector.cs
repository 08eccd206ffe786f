/*
 * Accepts a Gantt activity node that is the last child of its nearest swimlane node. For a
 * swimlane with three children, only the child at index 2 matches.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed record LastActivityInSwimlaneSelector()
    : ISyntaxNodeSelector
{
    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver
    )
    {
        if (path.Current.Annotation is not GanttActivityAnnotation)
            return false;

        var swimlane = path.GetClosest<GanttSwimlaneAnnotation>();

        if (swimlane == null)
            return false;

        return swimlane.Current.Children.FindIndex(x => x == path.Current) == swimlane.Current.Children.Count - 1;
    }
}
