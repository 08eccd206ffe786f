/*
 * Accepts a Gantt activity node only when it is the first child of the closest swimlane on its
 * path, found by reference equality among that swimlane's children.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed record FirstActivityInSwimlaneSelector : ISyntaxNodeSelector
{
    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        if (!(path.Current.Annotation is GanttActivityAnnotation))
        {
            return false;
        }
        var swimlane = path.GetClosest<GanttSwimlaneAnnotation>();
        if (swimlane == null)
        {
            return false;
        }
        // If the activity is not a direct child of that swimlane, FindIndex gives -1 and the node
        // is rejected.
        return swimlane.Current.Children.FindIndex(x => ReferenceEquals(x, path.Current)) == 0;
    }
}
