/*
 * Accepts only a node that is itself a date axis label granularity annotation with the given
 * granularity, so one selector picks out the labels of one granularity level.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class GanttAxisGranularitySelector : ISyntaxNodeSelector
    {
        public GanttAxisGranularitySelector(DateAxisLabelGranularity granularity)
        {
            Granularity = granularity;
        }

        /// <summary>
        /// Public so callers can see which granularity is targeted.
        /// </summary>
        public DateAxisLabelGranularity Granularity { get; }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            return path.Current.Annotation is DateAxisLabelGranularityAnnotation annotation &&
                annotation.Granularity == Granularity;
        }
    }
}
