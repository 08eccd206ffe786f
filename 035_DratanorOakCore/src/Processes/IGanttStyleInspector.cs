/*
 * Gantt style lookups for one page object: full lists of bar and process styles, process styles
 * picked by a syntax node selector, and preview styles for activities, bars, milestones, processes
 * and swimlane separators.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes;

public interface IGanttStyleInspector
{
    ImmutableArray<GanttProcessStyle> GetAllBarStyles(PageObjectKey pageObjectKey);
    ImmutableArray<GanttProcessStyle> GetAllProcessStyles(PageObjectKey pageObjectKey);
    IEnumerable<GanttProcessStyle> GetProcessStylesFromSelector(PageObjectKey pageObjectKey, ISyntaxNodeSelector selector);
    /// <summary>
    /// The return type is nullable, so callers must handle a missing font size for the activity and
    /// level.
    /// </summary>
    double? PreviewActivityFontSize(PageObjectKey pageObjectKey, StructureDimensionKey activityKey, int level);
    GanttActivityStyle PreviewActivityStyle(PageObjectKey pageObjectKey, int? activityIndex);
    GanttBarPreviewStyle PreviewBarStyle(PageObjectKey pageObjectKey, StructureDimensionKey activityKey, DateTime start);
    /// <summary>
    /// The activity key is nullable here, unlike the other previews, so a milestone preview can be
    /// requested without an activity.
    /// </summary>
    GanttMilestonePreviewStyle PreviewMilestoneStyle(PageObjectKey pageObjectKey, StructureDimensionKey? activityKey, DateTime dateTime);
    GanttProcessPreviewStyle PreviewProcessStyle(PageObjectKey pageObjectKey, StructureDimensionKey activityKey, DateTime start);
    GanttSwimlaneSeparatorStyle PreviewSwimlaneSeparatorStyle(PageObjectKey pageObjectKey, StructureDimensionKey activityKey);
}
