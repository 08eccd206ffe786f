/*
 * Accepts a horizontal border whose column and row-gap index point at a cell belonging to the
 * first activity of its swimlane, for any swimlane. Borders at gap index 0 or 1 are rejected, as
 * are borders without a parent or without a cell at that position.
 */
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class GanttSwimlaneSeparatorSelector : ISyntaxNodeSelector
{
    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        if (path.Current.Annotation is HorizontalBorderSyntaxAnnotation hBorderAnnotation)
        {
            if (hBorderAnnotation.RowGapIndex < 2)
                return false;

            if (path.Parent != null)
            {
                var barCell = path.Parent.GetCellChildAtIndex(hBorderAnnotation.ColumnIndex, hBorderAnnotation.RowGapIndex);

                if (barCell != null)
                {
                    var ganttActivity = barCell.GetClosest<GanttActivityAnnotation>();
                    // A cell outside any activity, or an activity outside any swimlane, leaves the
                    // list null and ends in a rejection.
                    var activities = ganttActivity
                                            ?.GetClosest<GanttSwimlaneAnnotation>()
                                            ?.GetDirectDescendents<GanttActivityAnnotation>();

                    if (activities == null)
                        return false;

                    // Only position 0 is accepted, and Equals decides which entry is the cell's
                    // activity.
                    var index = activities.ToArray().FindIndex(x => x.Equals(ganttActivity));

                    return index == 0;
                }
            }
        }

        return false;
    }
}
