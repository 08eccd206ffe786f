/*
 * Accepts only a node whose own annotation is a Gantt milestone carrying the given milestone key;
 * the type test runs first, so other node kinds are rejected before any key comparison.
 */
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class GanttMilestoneSelector : ISyntaxNodeSelector
    {
        public GanttMilestoneSelector(GanttMilestoneKey milestoneKey)
        {
            MilestoneKey = milestoneKey;
        }

        public GanttMilestoneKey MilestoneKey { get; }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            return path.Current.Annotation is GanttMilestoneAnnotation annotation && annotation.MilestoneKey == MilestoneKey;
        }
    }
}
