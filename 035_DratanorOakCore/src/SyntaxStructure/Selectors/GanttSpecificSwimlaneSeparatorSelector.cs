/*
 * Accepts a horizontal border whose column and row-gap index point at a cell of the first activity
 * in one chosen swimlane. It walks from that cell up to its activity and swimlane, checks the key,
 * then checks the position.
 */
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class GanttSpecificSwimlaneSeparatorSelector : ISyntaxNodeSelector
{
    public GanttSpecificSwimlaneSeparatorSelector(GanttSwimlaneKey swimlaneKey)
    {
        SwimlaneKey = swimlaneKey;
    }

    public GanttSwimlaneKey SwimlaneKey { get; }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        if (path.Current.Annotation is HorizontalBorderSyntaxAnnotation hBorderAnnotation)
        {
            // Gap indexes 0 and 1 are always rejected, so such borders never match whatever cell
            // they point at.
            if (hBorderAnnotation.RowGapIndex < 2)
                return false;

            if (path.Parent != null)
            {
                // The row-gap index is used directly as the row index of the cell looked up among
                // the parent's children.
                var barCell = path.Parent.GetCellChildAtIndex(hBorderAnnotation.ColumnIndex, hBorderAnnotation.RowGapIndex);

                if (barCell != null)
                {
                    var ganttActivity = barCell.GetClosest<GanttActivityAnnotation>();

                    if (ganttActivity == null)
                        return false;

                    var swimlane = ganttActivity.GetClosest<GanttSwimlaneAnnotation>();

                    if (swimlane == null)
                        return false;

                    if (!swimlane.Annotation.SwimlaneKey.Equals(SwimlaneKey))
                        return false;

                    var activities = swimlane.GetDirectDescendents<GanttActivityAnnotation>();

                    if (activities == null)
                        return false;

                    // Activities are matched with Equals. Index 0 means the first direct activity
                    // descendant; an activity that is not found gives -1 and is rejected.
                    var index = Array.FindIndex(activities.ToArray(), x => x.Equals(ganttActivity));

                    return index == 0;
                }
            }
        }

        return false;
    }
}
