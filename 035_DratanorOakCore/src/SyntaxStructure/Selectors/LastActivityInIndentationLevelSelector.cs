/*
 * Accepts a Gantt activity node whose next sibling under its nearest swimlane is an activity with
 * smaller indentation. For example, an activity at indentation 2 followed by one at 1 matches.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed record LastActivityInIndentationLevelSelector()
    : ISyntaxNodeSelector
{
    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver
    )
    {
        if (path.Current.Annotation is not GanttActivityAnnotation currentActivityAnnotation)
            return false;

        var swimlane = path.GetClosest<GanttSwimlaneAnnotation>();

        if (swimlane == null)
            return false;

        // The swimlane's last child has no next sibling, and a following child that is not an
        // activity is rejected too.
        var activityIndex = swimlane.Current.Children.FindIndex(x => x == path.Current);
        var next = swimlane.Current.Children.Skip(activityIndex + 1).FirstOrDefault();

        if (next == null)
            return false;

        if (next.Annotation is not GanttActivityAnnotation nextActivityAnnotation)
            return false;

        return currentActivityAnnotation.Indentation > nextActivityAnnotation.Indentation;
    }
}
