/*
 * Accepts a horizontal table border only when the cell it points at, found in the border's parent
 * by column and gap index, lies inside a Gantt activity that is the first direct activity of a
 * swimlane whose key equals the configured one. Each lookup that finds nothing makes Accepts
 * return false, so a border outside a Gantt table is never selected.
 */
using System;
using System.Linq;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class GanttSpecificSwimlaneSeparatorSelector : ISyntaxNodeSelector
    {
        public GanttSpecificSwimlaneSeparatorSelector(GanttSwimlaneKey swimlaneKey)
        {
            SwimlaneKey = swimlaneKey;
        }

        /// <summary>
        /// Compared with the swimlane annotation's key through Equals, so activities in other
        /// swimlanes are rejected before sibling order is checked.
        /// </summary>
        public GanttSwimlaneKey SwimlaneKey { get; }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            // Gap indexes 0 and 1 are rejected here, and the cell is fetched at the same index as
            // the gap.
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

                if(!swimlanePath.Value.Annotation.SwimlaneKey.Equals(SwimlaneKey))
                {
                    return false;
                }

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
