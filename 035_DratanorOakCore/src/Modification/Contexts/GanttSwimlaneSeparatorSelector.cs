/*
 * Accepts a horizontal table border with gap index 2 or more when the cell at that column and gap
 * index lies in a Gantt activity that comes first among the direct activity children of its
 * swimlane. Unlike the key-specific swimlane selector, any swimlane qualifies.
 */
using System;
using System.Linq;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class GanttSwimlaneSeparatorSelector : ISyntaxNodeSelector
    {
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            if (path.Current.Annotation is HorizontalBorderSyntaxAnnotation syntaxAnnotation &&
                syntaxAnnotation.RowGapIndex >= 2 &&
                path.Parent.HasValue &&
                path.Parent.Value.GetCellChildAtIndex(syntaxAnnotation.ColumnIndex, syntaxAnnotation.RowGapIndex) is ISyntaxNodePath upperCellPath)
            {
                var activityPath = upperCellPath.GetClosest<GanttActivityAnnotation>();
                if (!activityPath.HasValue)
                {
                    return false;
                }

                var swimlanePath = activityPath.Value.GetClosest<GanttSwimlaneAnnotation>();
                if (!swimlanePath.HasValue)
                {
                    return false;
                }

                // Only direct activity children are counted, so an activity nested deeper never
                // counts as first; in a swimlane with activities at indexes 0, 1 and 2, only a
                // border whose cell lies in the activity at index 0 is accepted.
                var siblingActivities = swimlanePath.Value.GetDirectDescendents<GanttActivityAnnotation>();
                if (siblingActivities == null)
                {
                    return false;
                }

                var siblingIndex = siblingActivities.ToArray().FindIndex(x => x.Equals(activityPath.Value));
                return siblingIndex == 0;
            }

            return false;
        }
    }
}
