/*
 * Accepts a node whose own annotation is a Gantt milestone annotation carrying the milestone key
 * given at construction. A node nested inside a milestone without that annotation of its own is
 * rejected.
 */
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class GanttMilestoneSelector : ISyntaxNodeSelector
{
    public GanttMilestoneSelector(GanttMilestoneKey milestoneKey)
    {
        MilestoneKey = milestoneKey;
    }

    public GanttMilestoneKey MilestoneKey { get; }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        var annotation = path.Current.Annotation as GanttMilestoneAnnotation;

        return (annotation is not null) && (annotation.MilestoneKey == MilestoneKey);
    }
}
